using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetChannelName, the payload of SetChannelName, into a ChannelName. Only
    /// a payload of exactly 20 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedChannelName : DecodedDataPackge
    {
        public DecodedChannelName(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 20)
            {
                dataType = new ChannelName(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB, Payload.GetText(data, 2, ChannelName.MaxLength), ChannelType.None);
                dataValid = true;
            }
        }
    }
}
