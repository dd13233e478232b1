using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetDynamic : DataPackage
    {
        /// <summary>
        /// Setzt Limiter und Kompressor eines Kanals (SetDynamic).
        /// </summary>
        /// <param name="dynamic">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetDynamic(Dynamic dynamic, int retry, int send_id)
            : base(dynamic.DeviceAddr, CommandId.SetDynamic, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)dynamic.DspAddrMsb;
            addr_lsb = (byte)dynamic.DspAddrLsb;
            data = new byte[7];
            Payload.PutWord(data, 0, Payload.Tenth(dynamic.Limit));
            Payload.PutWord(data, 2, Payload.Tenth(dynamic.Compress));
            Payload.PutWord(data, 4, Payload.Tenth(dynamic.Ratio));
            data[6] = Payload.Bool(dynamic.On);
        }
    }
}
