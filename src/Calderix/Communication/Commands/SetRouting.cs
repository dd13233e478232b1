using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetRouting : DataPackage
    {
        /// <summary>
        /// Setzt das Routing eines Eingangs auf einen Ausgang (Routing).
        /// </summary>
        /// <param name="routing">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetRouting(Routing routing, int retry, int send_id)
            : base(routing.DeviceAddr, CommandId.Routing, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)routing.DspAddrMsb;
            addr_lsb = (byte)routing.DspAddrLsb;
            data = new byte[3];
            Payload.PutWord(data, 0, Payload.Tenth(routing.Gain));
            // Bit 0 sets (1) or clears (0) the patch as in CmdRoutingFunctionData; bit 1 inverts.
            data[2] = (byte)routing.Flags;
        }
    }
}
