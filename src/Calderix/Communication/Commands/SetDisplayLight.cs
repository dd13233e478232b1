using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetDisplayLight : DataPackage
    {
        /// <summary>
        /// Setzt die Display- und Schildbeleuchtung (SetDisplayLight).
        /// </summary>
        /// <param name="displayLight">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetDisplayLight(DisplayLight displayLight, int retry, int send_id)
            : base(displayLight.DeviceAddr, CommandId.SetDisplayLight, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)displayLight.DspAddrMsb;
            addr_lsb = (byte)displayLight.DspAddrLsb;
            data = new byte[2];
            data[0] = Payload.Bool(displayLight.On);
            data[1] = Payload.Bool(displayLight.Sign);
        }
    }
}
