using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetFilter, the payload of SetFilter, into a Filter. Only a payload of
    /// exactly 7 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedFilter : DecodedDataPackge
    {
        public DecodedFilter(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 7)
            {
                dataType = new Filter(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_LSB, pkg.ADR_MSB, pkg.ADR_LSB, Payload.GetUWord(data, 0), Payload.GetUWord(data, 2) / 100.0, Payload.GetWord(data, 4) / 10.0, data[6] != 0, ChannelType.None);
                dataValid = true;
            }
        }
    }
}
