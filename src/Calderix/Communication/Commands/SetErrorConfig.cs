using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetErrorConfig : DataPackage
    {
        /// <summary>
        /// Setzt die Fehlermeldung eines Lautsprecherfehlers (SetErrorConfig).
        /// </summary>
        /// <param name="errorConfig">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetErrorConfig(ErrorConfig errorConfig, int retry, int send_id)
            : base(errorConfig.DeviceAddr, CommandId.SetErrorConfig, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)errorConfig.DspAddrMsb;
            addr_lsb = (byte)errorConfig.DspAddrLsb;
            data = new byte[1];
            data[0] = Payload.Bool(errorConfig.On);
        }
    }
}
