using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetGate, the payload of SetGate, into a Gate. Only a payload of exactly
    /// 3 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedGate : DecodedDataPackge
    {
        public DecodedGate(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 3)
            {
                dataType = new Gate(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB, Payload.GetWord(data, 0) / 10.0, data[2]);
                dataValid = true;
            }
        }
    }
}
