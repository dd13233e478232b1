using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetDynamic, the payload of SetDynamic, into a Dynamic. Only a payload
    /// of exactly 7 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedDynamic : DecodedDataPackge
    {
        public DecodedDynamic(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 7)
            {
                dataType = new Dynamic(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB, Payload.GetWord(data, 0) / 10.0, Payload.GetWord(data, 2) / 10.0, Payload.GetWord(data, 4) / 10.0, data[6] != 0, ChannelType.None);
                dataValid = true;
            }
        }
    }
}
