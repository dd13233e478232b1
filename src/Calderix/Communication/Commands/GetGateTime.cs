using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetGateTime : DataPackage
    {
        /// <summary>
        /// Fordert das Release des Noise Gates eines Kanals an (GetGateTime); die Antwort entschlüsselt DecodedGateTime.
        /// </summary>
        /// <param name="gateTime">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetGateTime(GateTime gateTime, int retry, int send_id)
            : base(gateTime.DeviceAddr, CommandId.GetGateTime, retry, send_id)
        {
            decoder = typeof(DecodedGateTime);
            addr_msb = (byte)gateTime.DspAddrMsb;
            addr_lsb = (byte)gateTime.DspAddrLsb;
        }
    }
}
