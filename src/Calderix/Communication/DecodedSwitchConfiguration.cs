using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetSwitchConfiguration, the payload of SetSwitchConfiguration, into a
    /// SwitchConfiguration. Only a payload of exactly 4 bytes is valid; any other length leaves
    /// dataValid unset.
    /// </summary>
    public class DecodedSwitchConfiguration : DecodedDataPackge
    {
        public DecodedSwitchConfiguration(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 4)
            {
                dataType = new SwitchConfiguration(pkg.DeviceAddr, pkg.ADR_MSB, data[0], data[1], data[2], data[3]);
                dataValid = true;
            }
        }
    }
}
