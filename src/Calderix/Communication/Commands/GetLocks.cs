using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetLocks : DataPackage
    {
        /// <summary>
        /// Fordert Bediensperre des Geräts an (GetLocks); die Antwort entschlüsselt DecodedLocks.
        /// </summary>
        /// <param name="locks">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetLocks(Locks locks, int retry, int send_id)
            : base(locks.DeviceAddr, CommandId.GetLocks, retry, send_id)
        {
            decoder = typeof(DecodedLocks);
            addr_msb = (byte)locks.DspAddrMsb;
            addr_lsb = (byte)locks.DspAddrLsb;
        }
    }
}
