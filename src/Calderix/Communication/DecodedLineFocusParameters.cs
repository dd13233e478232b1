using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetLineFocusParameters, the payload of SetLineFocusParameters, into a
    /// LineFocusParameters. Only a payload of exactly 5 bytes is valid; any other length leaves
    /// dataValid unset.
    /// </summary>
    public class DecodedLineFocusParameters : DecodedDataPackge
    {
        public DecodedLineFocusParameters(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 5)
            {
                dataType = new LineFocusParameters(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_LSB, Payload.GetInt(data, 0) / 100.0, data[4]);
                dataValid = true;
            }
        }
    }
}
