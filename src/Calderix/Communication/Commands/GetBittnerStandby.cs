using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetBittnerStandby : DataPackage
    {
        /// <summary>
        /// Fordert den Standby eines Verstärkers mit eigener Netzsteuerung an (GetBittnerStandby); die Antwort entschlüsselt DecodedBittnerStandby.
        /// </summary>
        /// <param name="bittnerStandby">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetBittnerStandby(BittnerStandby bittnerStandby, int retry, int send_id)
            : base(bittnerStandby.DeviceAddr, CommandId.GetBittnerStandby, retry, send_id)
        {
            decoder = typeof(DecodedBittnerStandby);
            addr_msb = (byte)bittnerStandby.DspAddrMsb;
            addr_lsb = (byte)bittnerStandby.DspAddrLsb;
        }
    }
}
