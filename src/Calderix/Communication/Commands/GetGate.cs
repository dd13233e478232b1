using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetGate : DataPackage
    {
        /// <summary>
        /// Fordert das Noise Gate eines Kanals an (GetGate); die Antwort entschlüsselt DecodedGate.
        /// </summary>
        /// <param name="gate">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetGate(Gate gate, int retry, int send_id)
            : base(gate.DeviceAddr, CommandId.GetGate, retry, send_id)
        {
            decoder = typeof(DecodedGate);
            addr_msb = (byte)gate.DspAddrMsb;
            addr_lsb = (byte)gate.DspAddrLsb;
        }
    }
}
