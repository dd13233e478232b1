using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetFocusDelay : DataPackage
    {
        /// <summary>
        /// Fordert das Focus Delay eines Lautsprechers an (GetFocusDelay); die Antwort entschlüsselt DecodedFocusDelay.
        /// </summary>
        /// <param name="focusDelay">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetFocusDelay(FocusDelay focusDelay, int retry, int send_id)
            : base(focusDelay.DeviceAddr, CommandId.GetFocusDelay, retry, send_id)
        {
            decoder = typeof(DecodedFocusDelay);
            addr_msb = (byte)focusDelay.DspAddrMsb;
            addr_lsb = (byte)focusDelay.DspAddrLsb;
        }
    }
}
