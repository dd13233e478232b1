using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetDisplayLight : DataPackage
    {
        /// <summary>
        /// Fordert die Display- und Schildbeleuchtung an (GetDisplayLight); die Antwort entschlüsselt DecodedDisplayLight.
        /// </summary>
        /// <param name="displayLight">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetDisplayLight(DisplayLight displayLight, int retry, int send_id)
            : base(displayLight.DeviceAddr, CommandId.GetDisplayLight, retry, send_id)
        {
            decoder = typeof(DecodedDisplayLight);
            addr_msb = (byte)displayLight.DspAddrMsb;
            addr_lsb = (byte)displayLight.DspAddrLsb;
        }
    }
}
