using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetDynamicGain : DataPackage
    {
        /// <summary>
        /// Fordert den Dynamic Gain eines Kanals an (GetDynamicGain); die Antwort entschlüsselt DecodedDynamicGain.
        /// </summary>
        /// <param name="dynamicGain">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetDynamicGain(DynamicGain dynamicGain, int retry, int send_id)
            : base(dynamicGain.DeviceAddr, CommandId.GetDynamicGain, retry, send_id)
        {
            decoder = typeof(DecodedDynamicGain);
            addr_msb = (byte)dynamicGain.DspAddrMsb;
            addr_lsb = (byte)dynamicGain.DspAddrLsb;
        }
    }
}
