using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetRouting : DataPackage
    {
        /// <summary>
        /// Fordert das Routing eines Eingangs auf einen Ausgang an (GetRouting); die Antwort entschlüsselt DecodedRouting.
        /// </summary>
        /// <param name="routing">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetRouting(Routing routing, int retry, int send_id)
            : base(routing.DeviceAddr, CommandId.GetRouting, retry, send_id)
        {
            decoder = typeof(DecodedRouting);
            addr_msb = (byte)routing.DspAddrMsb;
            addr_lsb = (byte)routing.DspAddrLsb;
        }
    }
}
