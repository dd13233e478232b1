using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetStandby, the payload of SetStandby, into a Standby. Only a payload
    /// of exactly 1 byte is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedStandby : DecodedDataPackge
    {
        public DecodedStandby(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 1)
            {
                dataType = new Standby(pkg.DeviceAddr, data[0] != 0);
                dataValid = true;
            }
        }
    }
}
