using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetDynamicGain : DataPackage
    {
        /// <summary>
        /// Setzt den Dynamic Gain eines Kanals (SetDynamicGain).
        /// </summary>
        /// <param name="dynamicGain">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetDynamicGain(DynamicGain dynamicGain, int retry, int send_id)
            : base(dynamicGain.DeviceAddr, CommandId.SetDynamicGain, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)dynamicGain.DspAddrMsb;
            addr_lsb = (byte)dynamicGain.DspAddrLsb;
            data = new byte[2];
            Payload.PutWord(data, 0, Payload.Tenth(dynamicGain.Gain));
        }
    }
}
