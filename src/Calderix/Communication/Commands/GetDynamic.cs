using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetDynamic : DataPackage
    {
        /// <summary>
        /// Fordert Limiter und Kompressor eines Kanals an (GetDynamic); die Antwort entschlüsselt DecodedDynamic.
        /// </summary>
        /// <param name="dynamic">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetDynamic(Dynamic dynamic, int retry, int send_id)
            : base(dynamic.DeviceAddr, CommandId.GetDynamic, retry, send_id)
        {
            decoder = typeof(DecodedDynamic);
            addr_msb = (byte)dynamic.DspAddrMsb;
            addr_lsb = (byte)dynamic.DspAddrLsb;
        }
    }
}
