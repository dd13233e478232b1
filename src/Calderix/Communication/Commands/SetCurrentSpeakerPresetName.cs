using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetCurrentSpeakerPresetName : DataPackage
    {
        /// <summary>
        /// Setzt den Namen des Lautsprecher Presets eines Kanals (SetCurrentSpeakerPresetName).
        /// </summary>
        /// <param name="currentSpeakerPresetName">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetCurrentSpeakerPresetName(CurrentSpeakerPresetName currentSpeakerPresetName, int retry, int send_id)
            : base(currentSpeakerPresetName.DeviceAddr, CommandId.SetCurrentSpeakerPresetName, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)currentSpeakerPresetName.DspAddrMsb;
            addr_lsb = (byte)currentSpeakerPresetName.DspAddrLsb;
            data = new byte[23];
            data[0] = (byte)currentSpeakerPresetName.Nr;
            data[1] = currentSpeakerPresetName.CompanyId;
            Payload.PutWord(data, 2, currentSpeakerPresetName.SpeakerId);
            Payload.PutWord(data, 4, currentSpeakerPresetName.VersionWord);
            data[6] = currentSpeakerPresetName.Features;
            Payload.PutText(data, 7, CurrentSpeakerPresetName.MaxLength, currentSpeakerPresetName.Name);
        }
    }
}
