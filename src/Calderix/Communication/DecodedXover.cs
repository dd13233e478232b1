using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetXover, the payload of SetXover, into a Xover. Only a payload of
    /// exactly 4 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedXover : DecodedDataPackge
    {
        public DecodedXover(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 4)
            {
                XoverType type = data[2] == 1 ? XoverType.HighPass : XoverType.LowPass;
                dataType = new Xover(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_LSB, pkg.ADR_MSB, Payload.GetUWord(data, 0), type, (data[3] & 0x01) == 0x01);
                dataValid = true;
            }
        }
    }
}
