using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetBittnerStandby, the payload of SetBittnerStandby, into a
    /// BittnerStandby. Only a payload of exactly 1 byte is valid; any other length leaves dataValid
    /// unset.
    /// </summary>
    public class DecodedBittnerStandby : DecodedDataPackge
    {
        public DecodedBittnerStandby(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 1)
            {
                BittnerStandby standby = new BittnerStandby(pkg.DeviceAddr);
                standby.Standby = data[0] != 0;
                dataType = standby;
                dataValid = true;
            }
        }
    }
}
