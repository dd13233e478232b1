using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetLink : DataPackage
    {
        /// <summary>
        /// Fordert die Link Flags eines Geräts an (GetLink); die Antwort entschlüsselt DecodedLink.
        /// </summary>
        /// <param name="link">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetLink(Link link, int retry, int send_id)
            : base(link.DeviceAddr, CommandId.GetLink, retry, send_id)
        {
            decoder = typeof(DecodedLink);
            addr_msb = (byte)link.DspAddrMsb;
            addr_lsb = (byte)link.DspAddrLsb;
        }
    }
}
