using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetCurrentSpeakerPreset : DataPackage
    {
        /// <summary>
        /// Setzt das Lautsprecher Preset eines Kanals (SetCurrentSpeakerPreset).
        /// </summary>
        /// <param name="currentSpeakerPreset">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetCurrentSpeakerPreset(CurrentSpeakerPreset currentSpeakerPreset, int retry, int send_id)
            : base(currentSpeakerPreset.DeviceAddr, CommandId.SetCurrentSpeakerPreset, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)currentSpeakerPreset.DspAddrMsb;
            addr_lsb = (byte)currentSpeakerPreset.DspAddrLsb;
            data = new byte[6];
            data[0] = (byte)currentSpeakerPreset.PresetNumber;
            data[1] = currentSpeakerPreset.CompanyId;
            Payload.PutWord(data, 2, currentSpeakerPreset.SpeakerId);
            Payload.PutWord(data, 4, currentSpeakerPreset.VersionWord);
        }
    }
}
