using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetCurrentPreset : DataPackage
    {
        /// <summary>
        /// Fordert das laufende Preset an (GetCurrentPreset); die Antwort entschlüsselt DecodedCurrentPreset.
        /// </summary>
        /// <param name="currentPreset">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetCurrentPreset(CurrentPreset currentPreset, int retry, int send_id)
            : base(currentPreset.DeviceAddr, CommandId.GetCurrentPreset, retry, send_id)
        {
            decoder = typeof(DecodedCurrentPreset);
            addr_msb = (byte)currentPreset.DspAddrMsb;
            addr_lsb = (byte)currentPreset.DspAddrLsb;
        }
    }
}
