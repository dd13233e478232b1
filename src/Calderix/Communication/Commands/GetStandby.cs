using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetStandby : DataPackage
    {
        /// <summary>
        /// Fordert den Standby eines Geräts an (GetStandby); die Antwort entschlüsselt DecodedStandby.
        /// </summary>
        /// <param name="standby">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetStandby(Standby standby, int retry, int send_id)
            : base(standby.DeviceAddr, CommandId.GetStandby, retry, send_id)
        {
            decoder = typeof(DecodedStandby);
            addr_msb = (byte)standby.DspAddrMsb;
            addr_lsb = (byte)standby.DspAddrLsb;
        }
    }
}
