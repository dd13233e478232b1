using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetCurrentPreset into a CurrentPreset: one byte, the number of the
    /// preset the device runs. Any other length leaves dataValid unset.
    /// </summary>
    public class DecodedCurrentPreset : DecodedDataPackge
    {
        public DecodedCurrentPreset(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 1)
            {
                dataType = new CurrentPreset(pkg.DeviceAddr, data[0]);
                dataValid = true;
            }
        }
    }
}
