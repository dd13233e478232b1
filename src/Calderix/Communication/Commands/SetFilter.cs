using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetFilter : DataPackage
    {
        /// <summary>
        /// Setzt ein Equalizer Band eines Kanals (SetFilter).
        /// </summary>
        /// <param name="filter">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetFilter(Filter filter, int retry, int send_id)
            : base(filter.DeviceAddr, CommandId.SetFilter, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)filter.DspAddrMsb;
            addr_lsb = (byte)filter.DspAddrLsb;
            data = new byte[7];
            Payload.PutWord(data, 0, filter.Freq);
            Payload.PutWord(data, 2, Payload.Hundredth(filter.Q));
            Payload.PutWord(data, 4, Payload.Tenth(filter.Gain));
            data[6] = Payload.Bool(filter.On);
        }
    }
}
