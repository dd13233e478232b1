using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetGateTime : DataPackage
    {
        /// <summary>
        /// Setzt das Release des Noise Gates eines Kanals (SetGateTime).
        /// </summary>
        /// <param name="gateTime">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetGateTime(GateTime gateTime, int retry, int send_id)
            : base(gateTime.DeviceAddr, CommandId.SetGateTime, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)gateTime.DspAddrMsb;
            addr_lsb = (byte)gateTime.DspAddrLsb;
            data = new byte[2];
            Payload.PutWord(data, 0, gateTime.Release);
        }
    }
}
