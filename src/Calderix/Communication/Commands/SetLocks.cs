using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetLocks : DataPackage
    {
        /// <summary>
        /// Setzt Bediensperre des Geräts (SetLocks).
        /// </summary>
        /// <param name="locks">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetLocks(Locks locks, int retry, int send_id)
            : base(locks.DeviceAddr, CommandId.SetLocks, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)locks.DspAddrMsb;
            addr_lsb = (byte)locks.DspAddrLsb;
            data = new byte[1];
            data[0] = Payload.Bool(locks.On);
        }
    }
}
