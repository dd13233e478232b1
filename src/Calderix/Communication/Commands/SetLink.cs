using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetLink : DataPackage
    {
        /// <summary>
        /// Setzt die Link Flags eines Geräts (SetLink).
        /// </summary>
        /// <param name="link">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetLink(Link link, int retry, int send_id)
            : base(link.DeviceAddr, CommandId.SetLink, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)link.DspAddrMsb;
            addr_lsb = (byte)link.DspAddrLsb;
            data = new byte[1];
            data[0] = link.LinkFlags;
        }
    }
}
