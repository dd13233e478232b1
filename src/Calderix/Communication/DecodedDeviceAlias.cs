using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetDeviceAlias, the payload of SetDeviceAlias, into a DeviceAlias. Only
    /// a payload of exactly 16 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedDeviceAlias : DecodedDataPackge
    {
        public DecodedDeviceAlias(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 16)
            {
                dataType = new DeviceAlias(pkg.DeviceAddr, Payload.GetText(data, 0, DeviceAlias.MaxLength));
                dataValid = true;
            }
        }
    }
}
