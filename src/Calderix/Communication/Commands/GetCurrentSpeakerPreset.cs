using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetCurrentSpeakerPreset : DataPackage
    {
        /// <summary>
        /// Fordert das Lautsprecher Preset eines Kanals an (GetCurrentSpeakerPreset); die Antwort entschlüsselt DecodedCurrentSpeakerPreset.
        /// </summary>
        /// <param name="currentSpeakerPreset">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetCurrentSpeakerPreset(CurrentSpeakerPreset currentSpeakerPreset, int retry, int send_id)
            : base(currentSpeakerPreset.DeviceAddr, CommandId.GetCurrentSpeakerPreset, retry, send_id)
        {
            decoder = typeof(DecodedCurrentSpeakerPreset);
            addr_msb = (byte)currentSpeakerPreset.DspAddrMsb;
            addr_lsb = (byte)currentSpeakerPreset.DspAddrLsb;
        }
    }
}
