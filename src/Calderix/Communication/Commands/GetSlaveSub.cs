using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetSlaveSub : DataPackage
    {
        /// <summary>
        /// Fordert Slave Sub Schalter an (GetSlaveSub); die Antwort entschlüsselt DecodedSlaveSub.
        /// </summary>
        /// <param name="slaveSub">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetSlaveSub(SlaveSub slaveSub, int retry, int send_id)
            : base(slaveSub.DeviceAddr, CommandId.GetSlaveSub, retry, send_id)
        {
            decoder = typeof(DecodedSlaveSub);
            addr_msb = (byte)slaveSub.DspAddrMsb;
            addr_lsb = (byte)slaveSub.DspAddrLsb;
        }
    }
}
