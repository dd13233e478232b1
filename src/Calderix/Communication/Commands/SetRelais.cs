using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetRelais : DataPackage
    {
        /// <summary>
        /// Setzt ein Relais (SetRelais).
        /// </summary>
        /// <param name="relais">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetRelais(Relais relais, int retry, int send_id)
            : base(relais.DeviceAddr, CommandId.SetRelais, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)relais.DspAddrMsb;
            addr_lsb = (byte)relais.DspAddrLsb;
            data = new byte[1];
            data[0] = Payload.Bool(relais.On);
        }
    }
}
