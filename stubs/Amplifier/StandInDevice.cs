// One device of the amplifier stand-in (see AmplifierStandIn.cs) and its state. Answer takes the
// command, address msb/lsb and data of a frame and gives the data of the answer:
// - DeviceInfo (also the monitoring ping): class, firmware 2.10.3, the name of its device XML.
// - A DataType Set stores its payload under (its Get, msb, lsb) and is acknowledged with no data;
//   the Get answers with what is stored, or with the value a fresh amplifier holds (0 dB, on, no
//   names). The Read commands answer values computed from that state (levels, temperature, lock).
// - LoadPreset/GetCurrentPreset, LoadAmplifierPreset (copies a stored amplifier preset to the
//   channels), WriteSpeakerPreset (stores the 256 bytes and fills the preset list entry; a
//   SetCurrentSpeakerPreset of a stored preset sets the channel's current speaker preset name),
//   StartMeasure/GetAmpGain/GetAmpPower (computed from the channel's volume), SetEEProm,
//   WriteEEProm, ReadEEProm (64 KB per chip, erased 0xFF).
// - Any other command is taken as a firmware block (FwpakCommand: the command numbers come from
//   the .fwpak file): a frame of one byte at an address with a stored block is its verify and is
//   answered with that many bytes of the block; otherwise its data are stored as the block.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Calderix.Communication;
using Calderix.Communication.Commands;

namespace CalveZa.Stubs
{
    public class StandInDevice
    {
        private const int EEPromSize = 0x10000;
        private const int SilentLevel = -100;

        private static readonly Dictionary<int, int> getOfSet = new Dictionary<int, int>();
        private static readonly Dictionary<int, byte[]> freshValues = new Dictionary<int, byte[]>();

        static StandInDevice()
        {
            getOfSet[CommandId.Volume] = CommandId.GetVolume;
            getOfSet[CommandId.Routing] = CommandId.GetRouting;
            getOfSet[CommandId.SetXover] = CommandId.GetXover;
            getOfSet[CommandId.SetFocusDelay] = CommandId.GetFocusDelay;
            getOfSet[CommandId.SetGainLine] = CommandId.GetGainLine;
            getOfSet[CommandId.Standby] = CommandId.GetStandby;
            getOfSet[CommandId.SetOutputChannelName] = CommandId.GetOutputChannelName;
            for (int set = CommandId.SetGate; set < CommandId.GetRelais; set += 2)
            {
                getOfSet[set] = set + 1;
            }

            // payloads of a fresh amplifier, laid out as the Set commands write them
            freshValues[CommandId.GetVolume] = bytes(0, 0, 0x01, 0x01);
            freshValues[CommandId.GetRouting] = bytes(0, 0, 0);
            freshValues[CommandId.GetXover] = bytes(0, 100, 1, 0);
            freshValues[CommandId.GetFocusDelay] = bytes(0, 0);
            freshValues[CommandId.GetGainLine] = bytes(0, 0);
            freshValues[CommandId.GetStandby] = bytes(0);
            freshValues[CommandId.GetOutputChannelName] = text(bytes(0, 0), 18);
            freshValues[CommandId.GetGate] = bytes(0xFC, 0xE0, 0);
            freshValues[CommandId.GetLink] = bytes(0);
            freshValues[CommandId.GetDynamicGain] = bytes(0, 0);
            freshValues[CommandId.GetXperienceSubLevel] = bytes(0, 0);
            freshValues[CommandId.GetFilter] = bytes(0x03, 0xE8, 0, 100, 0, 0, 0);
            freshValues[CommandId.GetDynamic] = bytes(0, 0, 0, 0, 0, 10, 0);
            freshValues[CommandId.GetDynamicTime] = bytes(0, 10, 0x03, 0xE8);
            freshValues[CommandId.GetGateTime] = bytes(0, 100);
            freshValues[CommandId.GetSystemDelay] = bytes(0, 0, 0);
            freshValues[CommandId.GetLineFocusParameters] = bytes(0, 0, 0, 0, 0);
            freshValues[CommandId.GetBittnerStandby] = bytes(0);
            freshValues[CommandId.GetAutoPowerSave] = bytes(0, 0);
            freshValues[CommandId.GetErrorConfig] = bytes(0);
            freshValues[CommandId.GetSwitchConfiguration] = bytes(0, 0, 0, 0);
            freshValues[CommandId.GetPasswordLockControl] = text(bytes(0, 1), 16);
            freshValues[CommandId.GetCardioidSwitch] = bytes(0);
            freshValues[CommandId.GetMono] = bytes(0);
            freshValues[CommandId.GetSlaveSub] = bytes(0);
            freshValues[CommandId.GetLocks] = bytes(0);
            freshValues[CommandId.GetDisplayLight] = bytes(1, 1);
            freshValues[CommandId.GetDeviceAlias] = text(bytes(), 16);
            freshValues[CommandId.GetCurrentPresetName] = text(bytes(0), 16);
            freshValues[CommandId.GetPresetName] = text(bytes(), 16);
            freshValues[CommandId.GetCurrentSpeakerPreset] = bytes(0, 0, 0, 0, 0, 0);
            freshValues[CommandId.GetCurrentSpeakerPresetName] = text(bytes(0, 0, 0, 0, 0, 0, 0), 16);
            freshValues[CommandId.GetSpeakerPresetName] = text(bytes(0, 0, 0, 0, 0), 16);
            freshValues[CommandId.GetCurrentAmplifierPreset] = text(bytes(0, 0, 0, 0, 0), 17);
            freshValues[CommandId.GetAmplifierPreset] = text(bytes(0, 0, 0, 0), 16);
            freshValues[CommandId.GetSpeakerPosition] = bytes(0, 0, 0, 0, 0, 0);
            freshValues[CommandId.GetStackMate] = bytes(0, 0);
            freshValues[CommandId.GetGenerator] = bytes(0x03, 0xE8, 0, 0, 0);
            freshValues[CommandId.GetGeneratorSwitch] = bytes(0);
            freshValues[CommandId.GetRelais] = bytes(0);
        }

        private int addr;
        private int deviceClassWithHw;
        private string name;
        private int inputs;
        private int outputs;
        private DateTime started = DateTime.Now;

        private Dictionary<int, byte[]> values = new Dictionary<int, byte[]>();
        private int currentPreset;
        private int measuredChannels;
        private bool locked;
        private string password = "";
        private bool allowUserPresets = true;
        private Dictionary<int, byte[]> speakerPresets = new Dictionary<int, byte[]>();
        private Dictionary<int, byte[]> eeproms = new Dictionary<int, byte[]>();
        private int eepromChip = CommandId.EEPromChip;
        private Dictionary<int, byte[]> firmwareBlocks = new Dictionary<int, byte[]>();

        /// <summary>
        /// A device at addr of the class (with hardware variant in the low 4 bits) whose device
        /// XML the program ships; name and channel counts come from that XML.
        /// </summary>
        public StandInDevice(int addr, int deviceClassWithHw)
        {
            if (addr < CalderixCom.FirstDeviceAddr || addr > CalderixCom.LastDeviceAddr)
            {
                throw new ArgumentException(String.Format("address {0} is not in {1}..{2}", addr, CalderixCom.FirstDeviceAddr, CalderixCom.LastDeviceAddr));
            }
            this.addr = addr;
            this.deviceClassWithHw = deviceClassWithHw;
            string resource = String.Format("CalveZa.devices.device{0:X4}.xml", deviceClassWithHw & 0xFFF0);
            Stream xml = (deviceClassWithHw & 0xFFF0) == 0 ? null : typeof(Fdcp).Assembly.GetManifestResourceStream(resource);
            if (xml == null)
            {
                throw new ArgumentException(String.Format("the program has no device XML for class {0:x}", deviceClassWithHw));
            }
            using (XmlReader reader = XmlReader.Create(xml))
            {
                reader.ReadToFollowing("device");
                name = reader.GetAttribute("name") ?? "";
                inputs = Convert.ToInt32(reader.GetAttribute("inputs") ?? "0");
                outputs = Convert.ToInt32(reader.GetAttribute("outputs") ?? "0");
            }
        }

        public int Addr
        {
            get { return addr; }
            set { addr = value; }
        }

        public int DeviceClassWithHw
        {
            get { return deviceClassWithHw; }
        }

        public string Name
        {
            get { return name; }
        }

        public byte[] FirmwareVersion
        {
            get { return new byte[] { 2, 10, 3 }; }
        }

        /// <summary>
        /// The data of the answer to one frame.
        /// </summary>
        public byte[] Answer(int command, int msb, int lsb, byte[] data)
        {
            int getCommand;
            if (getOfSet.TryGetValue(command, out getCommand))
            {
                set(getCommand, msb, lsb, data);
                return new byte[0];
            }
            if (freshValues.ContainsKey(command))
            {
                return get(command, msb, lsb);
            }
            switch (command)
            {
                case CommandId.DeviceInfo:
                    byte[] info = new byte[24];
                    info[0] = (byte)(deviceClassWithHw >> 8);
                    info[1] = (byte)deviceClassWithHw;
                    Array.Copy(FirmwareVersion, 0, info, 2, 3);
                    for (int i = 0; i < name.Length && i < 16; i++)
                    {
                        info[8 + i] = (byte)name[i];
                    }
                    return info;
                case CommandId.ReadControls:
                    // no amplifier output has failed (a clear bit is a fault, standby and mute are not)
                    return bytes((1 << outputs) - 1, (1 << inputs) - 1, temperature() >> 8, temperature(), 230);
                case CommandId.ReadOperatingTime:
                    TimeSpan running = DateTime.Now - started;
                    int hours = (int)running.TotalHours;
                    return bytes(hours >> 24, hours >> 16, hours >> 8, hours, running.Minutes);
                case CommandId.ReadPrecisionSignal:
                    return word(level(msb) * 10);
                case CommandId.ReadSignals:
                    List<byte> signals = new List<byte>();
                    for (int channel = 1; channel <= outputs + inputs; channel++)
                    {
                        signals.AddRange(word(channel <= outputs ? level(channel) : SilentLevel));
                    }
                    return signals.ToArray();
                case CommandId.ReadBittnerAmpStatus:
                    return bytes(get(CommandId.GetBittnerStandby, 0, 0)[0] == 0 ? 1 : 0, 0);
                case CommandId.ReadBittnerAmpTemperature:
                    return bytes(0, temperature() / 10, 0, temperature() / 10);
                case CommandId.ReadBittnerAmpLoadImpedance:
                    return bytes(0, 8, 0, 0, 8, 0);
                case CommandId.ReadPasswordLockStatus:
                    return bytes(locked ? 1 : 0, allowUserPresets ? 1 : 0);
                case CommandId.ReadPositionSensor:
                    return bytes(0, 0);
                case CommandId.ReadIpConfig:
                    return bytes(0, 127, 0, 0, 1, 255, 0, 0, 0, 0, 0, 0, 0);
                case CommandId.ReadMacAddr:
                    return bytes(0x02, 0, 0, deviceClassWithHw >> 8, deviceClassWithHw, addr);
                case CommandId.LoadPreset:
                    currentPreset = lsb;
                    return new byte[0];
                case CommandId.GetCurrentPreset:
                    return bytes(currentPreset);
                case CommandId.LoadAmplifierPreset:
                    byte[] preset = get(CommandId.GetAmplifierPreset, 1, lsb);
                    for (int channel = 1; channel <= 8; channel++)
                    {
                        if ((msb & (1 << (channel - 1))) != 0)
                        {
                            byte[] current = text(bytes(lsb), 21);
                            Array.Copy(preset, 0, current, 1, preset.Length);
                            set(CommandId.GetCurrentAmplifierPreset, channel, 1, current);
                        }
                    }
                    return new byte[0];
                case CommandId.WriteSpeakerPreset:
                    speakerPresets[msb] = data;
                    if (data.Length >= 38)
                    {
                        // company, speaker id, version word and name of the speaker data
                        byte[] entry = new byte[21];
                        Array.Copy(data, 3, entry, 0, 5);
                        Array.Copy(data, 22, entry, 5, 16);
                        set(CommandId.GetSpeakerPresetName, 1, msb, entry);
                    }
                    return new byte[0];
                case CommandId.StartMeasure:
                    measuredChannels |= msb;
                    return new byte[0];
                case CommandId.GetAmpGain:
                    // the amplifier on the channel: 26 dB and the channel's volume
                    return measurement(msb, (int)Math.Round(260 + volumeGain(channelOfBit(msb)) * 10));
                case CommandId.GetAmpPower:
                    return measurement(msb, (int)Math.Round(1000 * Math.Pow(10, volumeGain(channelOfBit(msb)) / 10)));
                case CommandId.SetEEProm:
                    eepromChip = data[0];
                    return new byte[0];
                case CommandId.WriteEEProm:
                    Array.Copy(data, 0, eeprom(), (msb << 8) | lsb, Math.Min(data.Length, EEPromSize - ((msb << 8) | lsb)));
                    return new byte[0];
                case CommandId.ReadEEProm:
                    byte[] read = new byte[Math.Min(data[0], EEPromSize - ((msb << 8) | lsb))];
                    Array.Copy(eeprom(), (msb << 8) | lsb, read, 0, read.Length);
                    return read;
                case CommandId.FocusBlockRead:
                    // no line data stored: the readback ends at once
                    return new byte[0];
                case CommandId.StepDelay:
                case CommandId.SavePreset:
                case CommandId.DeviceSetNewAddress:
                case CommandId.DeviceSystemReset:
                    return new byte[0];
            }
            return firmware(msb, lsb, data);
        }

        private byte[] firmware(int msb, int lsb, byte[] data)
        {
            int address = (msb << 8) | lsb;
            byte[] block;
            if (data.Length == 1 && firmwareBlocks.TryGetValue(address, out block) && data[0] <= block.Length)
            {
                byte[] verify = new byte[data[0]];
                Array.Copy(block, verify, verify.Length);
                return verify;
            }
            firmwareBlocks[address] = data;
            return new byte[0];
        }

        private void set(int getCommand, int msb, int lsb, byte[] data)
        {
            if (getCommand == CommandId.GetPasswordLockControl && data.Length == 18)
            {
                string given = System.Text.Encoding.ASCII.GetString(data, 2, 16).TrimEnd();
                switch (data[0])
                {
                    case 1:
                        locked = true;
                        password = given;
                        allowUserPresets = data[1] != 0;
                        break;
                    case 2:
                        locked = locked && given != password;
                        break;
                    case 3:
                        locked = false;
                        break;
                }
                // the answer holds no password
                data = text(bytes(data[0], data[1]), 16);
            }
            int stored = getCommand == CommandId.GetCurrentSpeakerPreset && data.Length == 6 ? storedSpeakerPreset(data) : 0;
            if (stored != 0)
            {
                // the channel runs the stored preset: its number, list entry and features
                byte[] entry = get(CommandId.GetSpeakerPresetName, 1, stored);
                data = new byte[6];
                data[0] = (byte)stored;
                Array.Copy(entry, 0, data, 1, 5);
                byte[] current = new byte[23];
                Array.Copy(data, current, 6);
                current[6] = speakerPresets[stored][11];
                Array.Copy(entry, 5, current, 7, 16);
                values[(CommandId.GetCurrentSpeakerPresetName << 16) | (msb << 8) | lsb] = current;
            }
            values[(getCommand << 16) | (msb << 8) | lsb] = data;
        }

        /// <summary>
        /// The number of the stored speaker preset a SetCurrentSpeakerPreset loads: the one it names,
        /// or with number 0 the one of its company, speaker id and version; 0 if none is stored.
        /// </summary>
        private int storedSpeakerPreset(byte[] preset)
        {
            foreach (int nr in speakerPresets.Keys)
            {
                byte[] entry = get(CommandId.GetSpeakerPresetName, 1, nr);
                bool sameSpeaker = true;
                for (int i = 0; i < 5; i++)
                {
                    sameSpeaker = sameSpeaker && entry[i] == preset[1 + i];
                }
                if (speakerPresets[nr].Length >= 38 && (nr == preset[0] || preset[0] == 0 && sameSpeaker))
                {
                    return nr;
                }
            }
            return 0;
        }

        private byte[] get(int getCommand, int msb, int lsb)
        {
            byte[] value;
            if (values.TryGetValue((getCommand << 16) | (msb << 8) | lsb, out value))
            {
                return value;
            }
            value = (byte[])freshValues[getCommand].Clone();
            if (getCommand == CommandId.GetRouting && msb == lsb)
            {
                // a fresh amplifier routes input n to output n
                value[2] = 1;
            }
            return value;
        }

        private bool standby()
        {
            return get(CommandId.GetStandby, 0, 0)[0] != 0;
        }

        private double volumeGain(int channel)
        {
            byte[] volume = get(CommandId.GetVolume, channel, 1);
            return (short)((volume[0] << 8) | volume[1]) / 10.0;
        }

        private bool channelOn(int channel)
        {
            return !standby() && (get(CommandId.GetVolume, channel, 1)[3] & 1) != 0;
        }

        /// <summary>
        /// In 1/10 °C: 25 °C and 4 °C for each output that is on.
        /// </summary>
        private int temperature()
        {
            int on = 0;
            for (int channel = 1; channel <= outputs; channel++)
            {
                if (channelOn(channel))
                {
                    on++;
                }
            }
            return 250 + 40 * on;
        }

        /// <summary>
        /// Output level in dB: the channel's generator through its volume, silence otherwise.
        /// </summary>
        private int level(int channel)
        {
            byte[] generator = get(CommandId.GetGenerator, channel, 1);
            if (!channelOn(channel) || get(CommandId.GetGeneratorSwitch, channel, 1)[0] == 0 || generator[4] == 0)
            {
                return SilentLevel;
            }
            return (int)Math.Round((short)((generator[2] << 8) | generator[3]) / 10.0 + volumeGain(channel));
        }

        private byte[] measurement(int channelBit, int value)
        {
            bool valid = (measuredChannels & channelBit) != 0 && channelOn(channelOfBit(channelBit));
            return bytes(value >> 8, value, valid ? 1 : 0);
        }

        private static int channelOfBit(int bit)
        {
            int channel = 1;
            while (bit > 1)
            {
                bit >>= 1;
                channel++;
            }
            return channel;
        }

        private byte[] eeprom()
        {
            byte[] memory;
            if (!eeproms.TryGetValue(eepromChip, out memory))
            {
                memory = new byte[EEPromSize];
                for (int i = 0; i < memory.Length; i++)
                {
                    memory[i] = 0xFF;
                }
                eeproms[eepromChip] = memory;
            }
            return memory;
        }

        private static byte[] word(int value)
        {
            return bytes(value >> 8, value);
        }

        private static byte[] bytes(params int[] values)
        {
            byte[] data = new byte[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                data[i] = (byte)values[i];
            }
            return data;
        }

        /// <summary>
        /// head followed by spaces (an empty text of that many characters).
        /// </summary>
        private static byte[] text(byte[] head, int spaces)
        {
            byte[] data = new byte[head.Length + spaces];
            Array.Copy(head, data, head.Length);
            for (int i = head.Length; i < data.Length; i++)
            {
                data[i] = 0x20;
            }
            return data;
        }
    }
}
