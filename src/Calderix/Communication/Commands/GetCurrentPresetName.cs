using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetCurrentPresetName : DataPackage
    {
        /// <summary>
        /// Fordert Nummer und Namen des laufenden Presets an (GetCurrentPresetName); die Antwort entschlüsselt DecodedCurrentPresetName.
        /// </summary>
        /// <param name="currentPresetName">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetCurrentPresetName(CurrentPresetName currentPresetName, int retry, int send_id)
            : base(currentPresetName.DeviceAddr, CommandId.GetCurrentPresetName, retry, send_id)
        {
            decoder = typeof(DecodedCurrentPresetName);
            addr_msb = (byte)currentPresetName.DspAddrMsb;
            addr_lsb = (byte)currentPresetName.DspAddrLsb;
        }
    }
}
