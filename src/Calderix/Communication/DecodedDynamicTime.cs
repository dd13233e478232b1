using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetDynamicTime, the payload of SetDynamicTime, into a DynamicTime. Only
    /// a payload of exactly 4 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedDynamicTime : DecodedDataPackge
    {
        public DecodedDynamicTime(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 4)
            {
                dataType = new DynamicTime(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB, Payload.GetUWord(data, 0) / 10.0, Payload.GetUWord(data, 2) / 10.0, ChannelType.None);
                dataValid = true;
            }
        }
    }
}
