using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of ReadOperatingTime into an OperatingTime. Only a payload of exactly 5
    /// bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedOperatingTime : DecodedDataPackge
    {
        public DecodedOperatingTime(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 5)
            {
                dataType = new OperatingTime(pkg.DeviceAddr, Payload.GetInt(data, 0), data[4]);
                dataValid = true;
            }
        }
    }
}
