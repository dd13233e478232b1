using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetStackMate : DataPackage
    {
        /// <summary>
        /// Fordert den Stack Partner eines Geräts an (GetStackMate); die Antwort entschlüsselt DecodedStackMate.
        /// </summary>
        /// <param name="stackMate">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetStackMate(StackMate stackMate, int retry, int send_id)
            : base(stackMate.DeviceAddr, CommandId.GetStackMate, retry, send_id)
        {
            decoder = typeof(DecodedStackMate);
            addr_msb = (byte)stackMate.DspAddrMsb;
            addr_lsb = (byte)stackMate.DspAddrLsb;
        }
    }
}
