using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetSlaveSub : DataPackage
    {
        /// <summary>
        /// Setzt Slave Sub Schalter (SetSlaveSub).
        /// </summary>
        /// <param name="slaveSub">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetSlaveSub(SlaveSub slaveSub, int retry, int send_id)
            : base(slaveSub.DeviceAddr, CommandId.SetSlaveSub, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)slaveSub.DspAddrMsb;
            addr_lsb = (byte)slaveSub.DspAddrLsb;
            data = new byte[1];
            data[0] = Payload.Bool(slaveSub.On);
        }
    }
}
