using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetGate : DataPackage
    {
        /// <summary>
        /// Setzt das Noise Gate eines Kanals (SetGate).
        /// </summary>
        /// <param name="gate">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetGate(Gate gate, int retry, int send_id)
            : base(gate.DeviceAddr, CommandId.SetGate, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)gate.DspAddrMsb;
            addr_lsb = (byte)gate.DspAddrLsb;
            data = new byte[3];
            Payload.PutWord(data, 0, Payload.Tenth(gate.Threshold));
            data[2] = (byte)gate.Flags;
        }
    }
}
