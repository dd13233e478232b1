using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetGainLine : DataPackage
    {
        /// <summary>
        /// Fordert den Focus Gain eines Lautsprechers an (GetGainLine); die Antwort entschlüsselt DecodedFocusGainLine.
        /// </summary>
        /// <param name="focusGainLine">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetGainLine(FocusGainLine focusGainLine, int retry, int send_id)
            : base(focusGainLine.DeviceAddr, CommandId.GetGainLine, retry, send_id)
        {
            decoder = typeof(DecodedFocusGainLine);
            addr_msb = (byte)focusGainLine.DspAddrMsb;
            addr_lsb = (byte)focusGainLine.DspAddrLsb;
        }
    }
}
