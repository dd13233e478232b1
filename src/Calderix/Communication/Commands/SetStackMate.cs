using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetStackMate : DataPackage
    {
        /// <summary>
        /// Setzt den Stack Partner eines Geräts (SetStackMate).
        /// </summary>
        /// <param name="stackMate">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetStackMate(StackMate stackMate, int retry, int send_id)
            : base(stackMate.DeviceAddr, CommandId.SetStackMate, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)stackMate.DspAddrMsb;
            addr_lsb = (byte)stackMate.DspAddrLsb;
            data = new byte[2];
            data[0] = (byte)stackMate.MateAddr;
            data[1] = (byte)stackMate.MateChannel;
        }
    }
}
