using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetDisplayLight, the payload of SetDisplayLight, into a DisplayLight.
    /// Only a payload of exactly 2 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedDisplayLight : DecodedDataPackge
    {
        public DecodedDisplayLight(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 2)
            {
                dataType = new DisplayLight(pkg.DeviceAddr, data[0] != 0, data[1] != 0);
                dataValid = true;
            }
        }
    }
}
