using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetDynamicTime : DataPackage
    {
        /// <summary>
        /// Fordert Attack und Release eines Kanals an (GetDynamicTime); die Antwort entschlüsselt DecodedDynamicTime.
        /// </summary>
        /// <param name="dynamicTime">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetDynamicTime(DynamicTime dynamicTime, int retry, int send_id)
            : base(dynamicTime.DeviceAddr, CommandId.GetDynamicTime, retry, send_id)
        {
            decoder = typeof(DecodedDynamicTime);
            addr_msb = (byte)dynamicTime.DspAddrMsb;
            addr_lsb = (byte)dynamicTime.DspAddrLsb;
        }
    }
}
