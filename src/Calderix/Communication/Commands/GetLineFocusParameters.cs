using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetLineFocusParameters : DataPackage
    {
        /// <summary>
        /// Fordert einen Parameter einer Line Focus Box an (GetLineFocusParameters); die Antwort entschlüsselt DecodedLineFocusParameters.
        /// </summary>
        /// <param name="lineFocusParameters">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetLineFocusParameters(LineFocusParameters lineFocusParameters, int retry, int send_id)
            : base(lineFocusParameters.DeviceAddr, CommandId.GetLineFocusParameters, retry, send_id)
        {
            decoder = typeof(DecodedLineFocusParameters);
            addr_msb = (byte)lineFocusParameters.DspAddrMsb;
            addr_lsb = (byte)lineFocusParameters.DspAddrLsb;
        }
    }
}
