using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetSpeakerPresetName : DataPackage
    {
        /// <summary>
        /// Setzt einen Eintrag der Lautsprecher Preset Liste (SetSpeakerPresetName).
        /// </summary>
        /// <param name="speakerPresetName">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetSpeakerPresetName(SpeakerPresetName speakerPresetName, int retry, int send_id)
            : base(speakerPresetName.DeviceAddr, CommandId.SetSpeakerPresetName, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)speakerPresetName.DspAddrMsb;
            addr_lsb = (byte)speakerPresetName.DspAddrLsb;
            data = new byte[21];
            data[0] = speakerPresetName.CompanyId;
            Payload.PutWord(data, 1, speakerPresetName.SpeakerId);
            Payload.PutWord(data, 3, speakerPresetName.VersionWord);
            Payload.PutText(data, 5, SpeakerPresetName.MaxLength, speakerPresetName.Name);
        }
    }
}
