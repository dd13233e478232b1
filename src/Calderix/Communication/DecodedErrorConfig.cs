using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetErrorConfig, the payload of SetErrorConfig, into an ErrorConfig.
    /// Only a payload of exactly 1 byte is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedErrorConfig : DecodedDataPackge
    {
        public DecodedErrorConfig(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 1)
            {
                dataType = new ErrorConfig(pkg.DeviceAddr, pkg.ADR_LSB, data[0] != 0);
                dataValid = true;
            }
        }
    }
}
