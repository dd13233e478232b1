using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetXover : DataPackage
    {
        /// <summary>
        /// Fordert den Xover eines Kanals an (GetXover); die Antwort entschlüsselt DecodedXover.
        /// </summary>
        /// <param name="xover">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetXover(Xover xover, int retry, int send_id)
            : base(xover.DeviceAddr, CommandId.GetXover, retry, send_id)
        {
            decoder = typeof(DecodedXover);
            addr_msb = (byte)xover.DspAddrMsb;
            addr_lsb = (byte)xover.DspAddrLsb;
        }
    }
}
