namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Befehlsnummern (command Byte) der Datenpakete an die Geräte.
    /// Die Ids mit Quelle stehen so im Code; die übrigen sind eigene Ids für Befehle, deren Nummer
    /// der Code nicht zeigt.
    /// </summary>
    public static class CommandId
    {
        #region aus dem Code bekannt

        /// <summary>Preset laden: MSB 1, LSB Preset Nummer, ein Datenbyte 0 (CmdPresetFunctionData)</summary>
        public const byte LoadPreset = 0x05;

        /// <summary>Standby: ein Datenbyte, 1 Standby, 0 an (CmdStandbyFunctionData)</summary>
        public const byte Standby = 0x0C;

        /// <summary>Geräteinfo: Antwort wird als DecodedDeviceInfo entschlüsselt (HighPriorityScan)</summary>
        public const byte DeviceInfo = 32;

        /// <summary>Focus Block lesen: MSB 1, LSB Blocknummer (MasterPanel.ReadbackDataPackage)</summary>
        public const byte FocusBlockRead = 50;

        /// <summary>Routing: MSB Ausgang, LSB Eingang (CmdRoutingFunctionData)</summary>
        public const byte Routing = 0x81;

        /// <summary>Ausgangsname lesen: MSB Kanal, LSB 1 (GetOutputChannelName)</summary>
        public const byte GetOutputChannelName = 0x94;

        /// <summary>Ausgangsname setzen: MSB Kanal, LSB 1, 20 Bytes (SetOutputChannelName)</summary>
        public const byte SetOutputChannelName = 0x95;

        /// <summary>Volume und Mute: MSB Kanal, LSB 1, Wert (word, big endian), Significance (CmdVolumeFunctionData, CmdMuteFunctionData)</summary>
        public const byte Volume = 0x96;

        /// <summary>Step Delay: MSB Kanal, LSB Index, ein Datenbyte (SetStepDelay)</summary>
        public const byte StepDelay = 0x99;

        /// <summary>Kein Befehl: Chip Adresse des EEPROMs einer Fernbedienung (EldaDorControlSetup, EEF)</summary>
        public const byte EEPromChip = 0xA0;

        #endregion

        #region eigene Ids der direkten Befehle (0x60 - 0x6F)

        /// <summary>Messung eines Verstärkers starten: MSB Kanal (Bit), ein Datenbyte 1 (StartMeasure)</summary>
        public const byte StartMeasure = 0x60;

        /// <summary>Gemessene Verstärkung lesen: MSB Kanal (Bit); Antwort DecodedAmpGain (GetAmpGain)</summary>
        public const byte GetAmpGain = 0x61;

        /// <summary>Gemessene Leistung lesen: MSB Kanal (Bit); Antwort DecodedAmpPower (GetAmpPower)</summary>
        public const byte GetAmpPower = 0x62;

        /// <summary>Aktuelle Einstellung als Preset speichern: MSB 1, LSB Preset Nummer (SavePreset)</summary>
        public const byte SavePreset = 0x63;

        /// <summary>Verstärker Preset laden: MSB Kanal (Bit), LSB Preset Nummer (LoadAmplifierPreset)</summary>
        public const byte LoadAmplifierPreset = 0x64;

        /// <summary>Lautsprecher Preset schreiben: MSB Preset Nummer, 256 Bytes Lautsprecherbeschreibung (WriteSpeakerPreset)</summary>
        public const byte WriteSpeakerPreset = 0x65;

        /// <summary>Focus Line Gain: MSB Kanal, LSB Index, Gain in 1/10 dB (word, big endian) (SetGainLine)</summary>
        public const byte SetGainLine = 0x66;

        /// <summary>Focus Delay: MSB Kanal, LSB Index, Delay in 1/100 ms (word, big endian) (SetFocusDelay)</summary>
        public const byte SetFocusDelay = 0x67;

        /// <summary>Xover: MSB Kanal, LSB Index, Frequenz (word, big endian), Typ, Flags (SetXover)</summary>
        public const byte SetXover = 0x68;

        /// <summary>Neue Geräteadresse: an die alte Adresse, ein Datenbyte neue Adresse (DeviceSetNewAddress)</summary>
        public const byte DeviceSetNewAddress = 0x69;

        /// <summary>Gerät neu starten (DeviceSystemReset)</summary>
        public const byte DeviceSystemReset = 0x6A;

        /// <summary>EEPROM wählen: ein Datenbyte Chip Adresse (SetEEProm)</summary>
        public const byte SetEEProm = 0x6B;

        /// <summary>EEPROM lesen: MSB/LSB Adresse, ein Datenbyte Anzahl; Antwort die gelesenen Bytes (ReadEEProm)</summary>
        public const byte ReadEEProm = 0x6C;

        /// <summary>EEPROM schreiben: MSB/LSB Adresse, die Bytes (WriteEEProm)</summary>
        public const byte WriteEEProm = 0x6D;

        #endregion

        #region eigene Ids der DataType Befehle (Helper types)

        // Zu jedem DataType gehört ein Set und ein Get (oder ein Read für Werte, die nur gelesen
        // werden). Die Antwort auf ein Get trägt dasselbe Payload wie sein Set, an dieselbe
        // Adresse (MSB, LSB); Get und Read senden selbst ein Datenbyte 0.

        // Get der Werte, deren Set oben oder bei den direkten Befehlen steht (0x70 - 0x7F)

        /// <summary>Volume und Flags eines Kanals lesen: Antwort wie Volume (SetVolume): MSB Kanal, LSB 1; Gain in 1/10 dB (word, big endian), Significance 0x01, Flags (Bit 0 an, Bit 1 invertiert)</summary>
        public const byte GetVolume = 0x70;

        /// <summary>Das Routing eines Eingangs auf einen Ausgang lesen: Antwort wie Routing (SetRouting): MSB Ausgang, LSB Eingang; Gain in 1/10 dB (word, big endian), Flags (Bit 0 Patch gesetzt, Bit 1 invertiert)</summary>
        public const byte GetRouting = 0x71;

        /// <summary>Den Xover eines Kanals lesen: Antwort wie SetXover: Frequenz (word, big endian), Typ (1 Hochpass, 2 Tiefpass), Flags (Bit 0 an) (GetXover)</summary>
        public const byte GetXover = 0x72;

        /// <summary>Das Focus Delay eines Lautsprechers lesen: Antwort wie SetFocusDelay: Delay in 1/100 ms (word, big endian) (GetFocusDelay)</summary>
        public const byte GetFocusDelay = 0x73;

        /// <summary>Den Focus Gain eines Lautsprechers lesen: Antwort wie SetGainLine: Gain in 1/10 dB (word, big endian) (GetGainLine)</summary>
        public const byte GetGainLine = 0x74;

        /// <summary>Den Standby eines Geräts lesen: Antwort wie Standby (SetStandby): ein Byte, 1 Standby, 0 an</summary>
        public const byte GetStandby = 0x75;

        /// <summary>Das laufende Preset lesen: MSB 1, LSB 0; Antwort: die Nummer des laufenden Presets (ein Byte). LoadPreset trägt die Nummer im LSB, darum weicht die Antwort hier von ihrem Set ab (GetCurrentPreset)</summary>
        public const byte GetCurrentPreset = 0x76;

        // Lesen der Werte, die nur gelesen werden (0x40 - 0x4F)

        /// <summary>Den Gerätestatus (Verstärker, Eingänge, Temperatur, Spannung) lesen: MSB 1, LSB 1; Antwort: Verstärkerkanäle ok (Bits, Kanal 1 in Bit 0), Eingänge vorhanden (Bits), Temperatur in 1/10 °C (word, big endian), Spannung in V (ReadControls)</summary>
        public const byte ReadControls = 0x40;

        /// <summary>Die Betriebszeit lesen: MSB 1, LSB 1; Antwort: Stunden (32 Bit, big endian), Minuten (ReadOperatingTime)</summary>
        public const byte ReadOperatingTime = 0x41;

        /// <summary>Den genauen Pegel eines Kanals lesen: MSB Kanal, LSB Index; Antwort: Pegel in 1/10 dB (word, big endian) (ReadPrecisionSignal)</summary>
        public const byte ReadPrecisionSignal = 0x42;

        /// <summary>Die Pegel aller Kanäle lesen: MSB 1, LSB 1; Antwort: ein Pegel in dB je Kanal (word, big endian), erst die Ausgänge, dann die Eingänge (ReadSignals)</summary>
        public const byte ReadSignals = 0x43;

        /// <summary>Den Status eines Verstärkers mit eigener Netzsteuerung lesen: MSB 1, LSB 1; Antwort: Netz an, Alarme (Bits, Alarm 1 in Bit 0) (ReadBittnerAmpStatus)</summary>
        public const byte ReadBittnerAmpStatus = 0x44;

        /// <summary>Die Temperaturen eines Verstärkers mit eigener Netzsteuerung lesen: MSB 1, LSB 1; Antwort: Temperatur 1, Temperatur 2 in °C (je word, big endian) (ReadBittnerAmpTemperature)</summary>
        public const byte ReadBittnerAmpTemperature = 0x45;

        /// <summary>Die Lastimpedanzen eines Verstärkers mit eigener Netzsteuerung lesen: MSB 1, LSB 1; Antwort: Impedanz Kanal 1 in Ohm (word, big endian), Alarm 1, Impedanz Kanal 2 (word), Alarm 2 (ReadBittnerAmpLoadImpedance)</summary>
        public const byte ReadBittnerAmpLoadImpedance = 0x46;

        /// <summary>Den Status der Passwort Sperre lesen: MSB 1, LSB 1; Antwort: gesperrt, Laden der User Presets erlaubt (ReadPasswordLockStatus)</summary>
        public const byte ReadPasswordLockStatus = 0x47;

        /// <summary>Den Wert des Lagesensors lesen: MSB 1, LSB 1; Antwort: Wert (word, big endian, mit Vorzeichen) (ReadPositionSensor)</summary>
        public const byte ReadPositionSensor = 0x48;

        /// <summary>Die IP Einstellungen lesen: MSB 1, LSB 1; Antwort: DHCP, IP Adresse, Subnetz Maske, Gateway (je 4 Bytes) (ReadIpConfig)</summary>
        public const byte ReadIpConfig = 0x49;

        /// <summary>Die MAC Adresse lesen: MSB 1, LSB 1; Antwort: MAC Adresse (6 Bytes) (ReadMacAddr)</summary>
        public const byte ReadMacAddr = 0x4A;

        // Set und Get Paare (0xB0 - 0xF1): Set gerade, Get ungerade

        /// <summary>Das Noise Gate eines Kanals setzen: MSB Kanal, LSB 1; Threshold in 1/10 dB (word, big endian), Flags (Bit 0 an) (SetGate)</summary>
        public const byte SetGate = 0xB0;

        /// <summary>Das Noise Gate eines Kanals lesen: Antwort wie SetGate (GetGate)</summary>
        public const byte GetGate = 0xB1;

        /// <summary>Die Link Flags eines Geräts setzen: MSB 1, LSB 1; ein Byte Link Flags (SetLink)</summary>
        public const byte SetLink = 0xB2;

        /// <summary>Die Link Flags eines Geräts lesen: Antwort wie SetLink (GetLink)</summary>
        public const byte GetLink = 0xB3;

        /// <summary>Den Dynamic Gain eines Kanals setzen: MSB Kanal, LSB 1; Gain in 1/10 dB (word, big endian) (SetDynamicGain)</summary>
        public const byte SetDynamicGain = 0xB4;

        /// <summary>Den Dynamic Gain eines Kanals lesen: Antwort wie SetDynamicGain (GetDynamicGain)</summary>
        public const byte GetDynamicGain = 0xB5;

        /// <summary>Den Sub Level setzen: MSB 1, LSB 2; Level in 1/10 dB (word, big endian) (SetXperienceSubLevel)</summary>
        public const byte SetXperienceSubLevel = 0xB6;

        /// <summary>Den Sub Level lesen: Antwort wie SetXperienceSubLevel (GetXperienceSubLevel)</summary>
        public const byte GetXperienceSubLevel = 0xB7;

        /// <summary>Ein Equalizer Band eines Kanals setzen: MSB Kanal, LSB Funktion; Frequenz in Hz (word), Q in 1/100 (word), Gain in 1/10 dB (word), an (alle big endian) (SetFilter)</summary>
        public const byte SetFilter = 0xB8;

        /// <summary>Ein Equalizer Band eines Kanals lesen: Antwort wie SetFilter (GetFilter)</summary>
        public const byte GetFilter = 0xB9;

        /// <summary>Limiter und Kompressor eines Kanals setzen: MSB Kanal, LSB 1; Limit, Compress in 1/10 dB, Ratio in 1/10 (je word, big endian), an (SetDynamic)</summary>
        public const byte SetDynamic = 0xBA;

        /// <summary>Limiter und Kompressor eines Kanals lesen: Antwort wie SetDynamic (GetDynamic)</summary>
        public const byte GetDynamic = 0xBB;

        /// <summary>Attack und Release eines Kanals setzen: MSB Kanal, LSB 1; Attack, Release in 1/10 ms (je word, big endian) (SetDynamicTime)</summary>
        public const byte SetDynamicTime = 0xBC;

        /// <summary>Attack und Release eines Kanals lesen: Antwort wie SetDynamicTime (GetDynamicTime)</summary>
        public const byte GetDynamicTime = 0xBD;

        /// <summary>Das Release des Noise Gates eines Kanals setzen: MSB Kanal, LSB 1; Release in ms (word, big endian) (SetGateTime)</summary>
        public const byte SetGateTime = 0xBE;

        /// <summary>Das Release des Noise Gates eines Kanals lesen: Antwort wie SetGateTime (GetGateTime)</summary>
        public const byte GetGateTime = 0xBF;

        /// <summary>Das Delay eines Kanals setzen: MSB Kanal, LSB 1; Delay in 1/100 ms (word, big endian), an (SetSystemDelay)</summary>
        public const byte SetSystemDelay = 0xC0;

        /// <summary>Das Delay eines Kanals lesen: Antwort wie SetSystemDelay (GetSystemDelay)</summary>
        public const byte GetSystemDelay = 0xC1;

        /// <summary>Einen Parameter einer Line Focus Box setzen: MSB Kanal (1, 2), LSB Funktion; Wert in 1/100 (32 Bit, big endian), Flags (SetLineFocusParameters)</summary>
        public const byte SetLineFocusParameters = 0xC2;

        /// <summary>Einen Parameter einer Line Focus Box lesen: Antwort wie SetLineFocusParameters (GetLineFocusParameters)</summary>
        public const byte GetLineFocusParameters = 0xC3;

        /// <summary>Den Standby eines Verstärkers mit eigener Netzsteuerung setzen: MSB 0, LSB 0; ein Byte: 1 Standby, 0 an (SetBittnerStandby)</summary>
        public const byte SetBittnerStandby = 0xC4;

        /// <summary>Den Standby eines Verstärkers mit eigener Netzsteuerung lesen: Antwort wie SetBittnerStandby (GetBittnerStandby)</summary>
        public const byte GetBittnerStandby = 0xC5;

        /// <summary>Die Auto Power Save Zeit setzen: MSB 1, LSB 1; Minuten (word, big endian), 0 aus (SetAutoPowerSave)</summary>
        public const byte SetAutoPowerSave = 0xC6;

        /// <summary>Die Auto Power Save Zeit lesen: Antwort wie SetAutoPowerSave (GetAutoPowerSave)</summary>
        public const byte GetAutoPowerSave = 0xC7;

        /// <summary>Die Fehlermeldung eines Lautsprecherfehlers setzen: MSB 1, LSB Index; ein Byte: 1 an, 0 aus (SetErrorConfig)</summary>
        public const byte SetErrorConfig = 0xC8;

        /// <summary>Die Fehlermeldung eines Lautsprecherfehlers lesen: Antwort wie SetErrorConfig (GetErrorConfig)</summary>
        public const byte GetErrorConfig = 0xC9;

        /// <summary>Die Konfiguration eines Schaltkontakts setzen: MSB Schalter Nummer, LSB 1; Befehl und Wert beim Schliessen, Befehl und Wert beim Öffnen (je ein Byte) (SetSwitchConfiguration)</summary>
        public const byte SetSwitchConfiguration = 0xCA;

        /// <summary>Die Konfiguration eines Schaltkontakts lesen: Antwort wie SetSwitchConfiguration (GetSwitchConfiguration)</summary>
        public const byte GetSwitchConfiguration = 0xCB;

        /// <summary>Eine Aktion der Passwort Sperre setzen: MSB 1, LSB 1; Aktion (0 keine, 1 sperren, 2 entsperren, 3 zurücksetzen), Laden der User Presets erlaubt, Passwort (16 Bytes, mit Leerzeichen aufgefüllt); die Antwort enthält kein Passwort (SetPasswordLockControl)</summary>
        public const byte SetPasswordLockControl = 0xCC;

        /// <summary>Eine Aktion der Passwort Sperre lesen: Antwort wie SetPasswordLockControl (GetPasswordLockControl)</summary>
        public const byte GetPasswordLockControl = 0xCD;

        /// <summary>Cardioid Schalter setzen: MSB 1, LSB 1; ein Byte: 1 an, 0 aus (SetCardioidSwitch)</summary>
        public const byte SetCardioidSwitch = 0xCE;

        /// <summary>Cardioid Schalter lesen: Antwort wie SetCardioidSwitch (GetCardioidSwitch)</summary>
        public const byte GetCardioidSwitch = 0xCF;

        /// <summary>Mono Schalter setzen: MSB 1, LSB 1; ein Byte: 1 an, 0 aus (SetMono)</summary>
        public const byte SetMono = 0xD0;

        /// <summary>Mono Schalter lesen: Antwort wie SetMono (GetMono)</summary>
        public const byte GetMono = 0xD1;

        /// <summary>Slave Sub Schalter setzen: MSB 1, LSB 1; ein Byte: 1 an, 0 aus (SetSlaveSub)</summary>
        public const byte SetSlaveSub = 0xD2;

        /// <summary>Slave Sub Schalter lesen: Antwort wie SetSlaveSub (GetSlaveSub)</summary>
        public const byte GetSlaveSub = 0xD3;

        /// <summary>Bediensperre des Geräts setzen: MSB 1, LSB 1; ein Byte: 1 an, 0 aus (SetLocks)</summary>
        public const byte SetLocks = 0xD4;

        /// <summary>Bediensperre des Geräts lesen: Antwort wie SetLocks (GetLocks)</summary>
        public const byte GetLocks = 0xD5;

        /// <summary>Die Display- und Schildbeleuchtung setzen: MSB 1, LSB 1; Licht an, Schild an (SetDisplayLight)</summary>
        public const byte SetDisplayLight = 0xD6;

        /// <summary>Die Display- und Schildbeleuchtung lesen: Antwort wie SetDisplayLight (GetDisplayLight)</summary>
        public const byte GetDisplayLight = 0xD7;

        /// <summary>Den Alias Namen des Geräts setzen: MSB 1, LSB 1; Name (16 Bytes, mit Leerzeichen aufgefüllt) (SetDeviceAlias)</summary>
        public const byte SetDeviceAlias = 0xD8;

        /// <summary>Den Alias Namen des Geräts lesen: Antwort wie SetDeviceAlias (GetDeviceAlias)</summary>
        public const byte GetDeviceAlias = 0xD9;

        /// <summary>Nummer und Namen des laufenden Presets setzen: MSB 1, LSB 1; Preset Nummer, Name (16 Bytes, mit Leerzeichen aufgefüllt) (SetCurrentPresetName)</summary>
        public const byte SetCurrentPresetName = 0xDA;

        /// <summary>Nummer und Namen des laufenden Presets lesen: Antwort wie SetCurrentPresetName (GetCurrentPresetName)</summary>
        public const byte GetCurrentPresetName = 0xDB;

        /// <summary>Den Namen eines gespeicherten Presets setzen: MSB 1, LSB Preset Nummer; Name (16 Bytes, mit Leerzeichen aufgefüllt) (SetPresetName)</summary>
        public const byte SetPresetName = 0xDC;

        /// <summary>Den Namen eines gespeicherten Presets lesen: Antwort wie SetPresetName (GetPresetName)</summary>
        public const byte GetPresetName = 0xDD;

        /// <summary>Das Lautsprecher Preset eines Kanals setzen: MSB Kanal, LSB 1; Preset Nummer (0: das Gerät sucht den Lautsprecher), Company, Speaker Id (word), Version (word, big endian) (SetCurrentSpeakerPreset)</summary>
        public const byte SetCurrentSpeakerPreset = 0xDE;

        /// <summary>Das Lautsprecher Preset eines Kanals lesen: Antwort wie SetCurrentSpeakerPreset (GetCurrentSpeakerPreset)</summary>
        public const byte GetCurrentSpeakerPreset = 0xDF;

        /// <summary>Den Namen des Lautsprecher Presets eines Kanals setzen: MSB Kanal, LSB 1; Preset Nummer, Company, Speaker Id (word, big endian), Version Major, Minor, Features, Name (16 Bytes, mit Leerzeichen aufgefüllt) (SetCurrentSpeakerPresetName)</summary>
        public const byte SetCurrentSpeakerPresetName = 0xE0;

        /// <summary>Den Namen des Lautsprecher Presets eines Kanals lesen: Antwort wie SetCurrentSpeakerPresetName (GetCurrentSpeakerPresetName)</summary>
        public const byte GetCurrentSpeakerPresetName = 0xE1;

        /// <summary>Einen Eintrag der Lautsprecher Preset Liste setzen: MSB 1, LSB Preset Nummer; Company, Speaker Id (word), Version (word, big endian), Name (16 Bytes, mit Leerzeichen aufgefüllt) (SetSpeakerPresetName)</summary>
        public const byte SetSpeakerPresetName = 0xE2;

        /// <summary>Einen Eintrag der Lautsprecher Preset Liste lesen: Antwort wie SetSpeakerPresetName (GetSpeakerPresetName)</summary>
        public const byte GetSpeakerPresetName = 0xE3;

        /// <summary>Das Verstärker Preset eines Kanals setzen: MSB Kanal, LSB 1; Preset Nummer, Gain in 1/10 dB (word), Spitzenleistung in W (word, big endian), Name (16 Bytes, mit Leerzeichen aufgefüllt) (SetCurrentAmplifierPreset)</summary>
        public const byte SetCurrentAmplifierPreset = 0xE4;

        /// <summary>Das Verstärker Preset eines Kanals lesen: Antwort wie SetCurrentAmplifierPreset (GetCurrentAmplifierPreset)</summary>
        public const byte GetCurrentAmplifierPreset = 0xE5;

        /// <summary>Ein gespeichertes Verstärker Preset setzen: MSB 1, LSB Preset Nummer; Gain in 1/10 dB (word), Spitzenleistung in W (word, big endian), Name (16 Bytes, mit Leerzeichen aufgefüllt) (SetAmplifierPreset)</summary>
        public const byte SetAmplifierPreset = 0xE6;

        /// <summary>Ein gespeichertes Verstärker Preset lesen: Antwort wie SetAmplifierPreset (GetAmplifierPreset)</summary>
        public const byte GetAmplifierPreset = 0xE7;

        /// <summary>Die Position des Lautsprechers eines Kanals setzen: MSB Kanal, LSB 1; X, Y, Z (je word, big endian, mit Vorzeichen) (SetSpeakerPosition)</summary>
        public const byte SetSpeakerPosition = 0xE8;

        /// <summary>Die Position des Lautsprechers eines Kanals lesen: Antwort wie SetSpeakerPosition (GetSpeakerPosition)</summary>
        public const byte GetSpeakerPosition = 0xE9;

        /// <summary>Den Stack Partner eines Geräts setzen: MSB 1, LSB 1; Adresse und Kanal des Partners (je ein Byte, 0 keiner) (SetStackMate)</summary>
        public const byte SetStackMate = 0xEA;

        /// <summary>Den Stack Partner eines Geräts lesen: Antwort wie SetStackMate (GetStackMate)</summary>
        public const byte GetStackMate = 0xEB;

        /// <summary>Den Generator eines Kanals setzen: MSB Kanal, LSB 1; Frequenz in Hz (word), Pegel in 1/10 dB (word, big endian), Signal Flags (0 aus, 1 Sinus, 2 rosa, 4 weisses Rauschen) (SetGenerator)</summary>
        public const byte SetGenerator = 0xEC;

        /// <summary>Den Generator eines Kanals lesen: Antwort wie SetGenerator (GetGenerator)</summary>
        public const byte GetGenerator = 0xED;

        /// <summary>Den Generator Schalter eines Kanals setzen: MSB Kanal, LSB 1; ein Byte: 1 an, 0 aus (SetGeneratorSwitch)</summary>
        public const byte SetGeneratorSwitch = 0xEE;

        /// <summary>Den Generator Schalter eines Kanals lesen: Antwort wie SetGeneratorSwitch (GetGeneratorSwitch)</summary>
        public const byte GetGeneratorSwitch = 0xEF;

        /// <summary>Ein Relais setzen: MSB 1, LSB Relais Nummer; ein Byte: 1 geschlossen, 0 offen (SetRelais)</summary>
        public const byte SetRelais = 0xF0;

        /// <summary>Ein Relais lesen: Antwort wie SetRelais (GetRelais)</summary>
        public const byte GetRelais = 0xF1;

        #endregion
    }
}
