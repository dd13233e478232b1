using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetRelais : DataPackage
    {
        /// <summary>
        /// Fordert ein Relais an (GetRelais); die Antwort entschlüsselt DecodedRelais.
        /// </summary>
        /// <param name="relais">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetRelais(Relais relais, int retry, int send_id)
            : base(relais.DeviceAddr, CommandId.GetRelais, retry, send_id)
        {
            decoder = typeof(DecodedRelais);
            addr_msb = (byte)relais.DspAddrMsb;
            addr_lsb = (byte)relais.DspAddrLsb;
        }
    }
}
