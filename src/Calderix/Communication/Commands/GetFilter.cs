using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetFilter : DataPackage
    {
        /// <summary>
        /// Fordert ein Equalizer Band eines Kanals an (GetFilter); die Antwort entschlüsselt DecodedFilter.
        /// </summary>
        /// <param name="filter">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetFilter(Filter filter, int retry, int send_id)
            : base(filter.DeviceAddr, CommandId.GetFilter, retry, send_id)
        {
            decoder = typeof(DecodedFilter);
            addr_msb = (byte)filter.DspAddrMsb;
            addr_lsb = (byte)filter.DspAddrLsb;
        }
    }
}
