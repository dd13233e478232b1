using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetLineFocusParameters : DataPackage
    {
        /// <summary>
        /// Setzt einen Parameter einer Line Focus Box (SetLineFocusParameters).
        /// </summary>
        /// <param name="lineFocusParameters">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetLineFocusParameters(LineFocusParameters lineFocusParameters, int retry, int send_id)
            : base(lineFocusParameters.DeviceAddr, CommandId.SetLineFocusParameters, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)lineFocusParameters.DspAddrMsb;
            addr_lsb = (byte)lineFocusParameters.DspAddrLsb;
            data = new byte[5];
            Payload.PutInt(data, 0, Payload.Hundredth(lineFocusParameters.Value));
            data[4] = (byte)lineFocusParameters.Flags;
        }
    }
}
