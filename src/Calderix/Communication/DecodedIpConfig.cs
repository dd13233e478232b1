using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of ReadIpConfig into an IpConfig. Only a payload of exactly 13 bytes is
    /// valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedIpConfig : DecodedDataPackge
    {
        public DecodedIpConfig(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 13)
            {
                dataType = new IpConfig(pkg.DeviceAddr, data[0] != 0, Payload.GetBytes(data, 1, 4), Payload.GetBytes(data, 5, 4), Payload.GetBytes(data, 9, 4));
                dataValid = true;
            }
        }
    }
}
