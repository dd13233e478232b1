using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetSystemDelay : DataPackage
    {
        /// <summary>
        /// Setzt das Delay eines Kanals (SetSystemDelay).
        /// </summary>
        /// <param name="systemDelay">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetSystemDelay(SystemDelay systemDelay, int retry, int send_id)
            : base(systemDelay.DeviceAddr, CommandId.SetSystemDelay, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)systemDelay.DspAddrMsb;
            addr_lsb = (byte)systemDelay.DspAddrLsb;
            data = new byte[3];
            Payload.PutWord(data, 0, Payload.Hundredth(systemDelay.Delay));
            data[2] = Payload.Bool(systemDelay.On);
        }
    }
}
