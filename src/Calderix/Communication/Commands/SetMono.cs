using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetMono : DataPackage
    {
        /// <summary>
        /// Setzt Mono Schalter (SetMono).
        /// </summary>
        /// <param name="mono">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetMono(Mono mono, int retry, int send_id)
            : base(mono.DeviceAddr, CommandId.SetMono, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)mono.DspAddrMsb;
            addr_lsb = (byte)mono.DspAddrLsb;
            data = new byte[1];
            data[0] = Payload.Bool(mono.On);
        }
    }
}
