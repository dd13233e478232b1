using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetSystemDelay : DataPackage
    {
        /// <summary>
        /// Fordert das Delay eines Kanals an (GetSystemDelay); die Antwort entschlüsselt DecodedSystemDelay.
        /// </summary>
        /// <param name="systemDelay">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetSystemDelay(SystemDelay systemDelay, int retry, int send_id)
            : base(systemDelay.DeviceAddr, CommandId.GetSystemDelay, retry, send_id)
        {
            decoder = typeof(DecodedSystemDelay);
            addr_msb = (byte)systemDelay.DspAddrMsb;
            addr_lsb = (byte)systemDelay.DspAddrLsb;
        }
    }
}
