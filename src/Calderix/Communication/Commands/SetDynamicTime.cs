using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetDynamicTime : DataPackage
    {
        /// <summary>
        /// Setzt Attack und Release eines Kanals (SetDynamicTime).
        /// </summary>
        /// <param name="dynamicTime">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetDynamicTime(DynamicTime dynamicTime, int retry, int send_id)
            : base(dynamicTime.DeviceAddr, CommandId.SetDynamicTime, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)dynamicTime.DspAddrMsb;
            addr_lsb = (byte)dynamicTime.DspAddrLsb;
            data = new byte[4];
            Payload.PutWord(data, 0, Payload.Tenth(dynamicTime.Attack));
            Payload.PutWord(data, 2, Payload.Tenth(dynamicTime.Release));
        }
    }
}
