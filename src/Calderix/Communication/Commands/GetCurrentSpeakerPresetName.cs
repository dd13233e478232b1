using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetCurrentSpeakerPresetName : DataPackage
    {
        /// <summary>
        /// Fordert den Namen des Lautsprecher Presets eines Kanals an (GetCurrentSpeakerPresetName); die Antwort entschlüsselt DecodedCurrentSpeakerPresetName.
        /// </summary>
        /// <param name="currentSpeakerPresetName">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetCurrentSpeakerPresetName(CurrentSpeakerPresetName currentSpeakerPresetName, int retry, int send_id)
            : base(currentSpeakerPresetName.DeviceAddr, CommandId.GetCurrentSpeakerPresetName, retry, send_id)
        {
            decoder = typeof(DecodedCurrentSpeakerPresetName);
            addr_msb = (byte)currentSpeakerPresetName.DspAddrMsb;
            addr_lsb = (byte)currentSpeakerPresetName.DspAddrLsb;
        }
    }
}
