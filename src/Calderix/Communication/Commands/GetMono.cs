using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetMono : DataPackage
    {
        /// <summary>
        /// Fordert Mono Schalter an (GetMono); die Antwort entschlüsselt DecodedMono.
        /// </summary>
        /// <param name="mono">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetMono(Mono mono, int retry, int send_id)
            : base(mono.DeviceAddr, CommandId.GetMono, retry, send_id)
        {
            decoder = typeof(DecodedMono);
            addr_msb = (byte)mono.DspAddrMsb;
            addr_lsb = (byte)mono.DspAddrLsb;
        }
    }
}
