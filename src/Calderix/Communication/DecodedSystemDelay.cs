using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetSystemDelay, the payload of SetSystemDelay, into a SystemDelay. Only
    /// a payload of exactly 3 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedSystemDelay : DecodedDataPackge
    {
        public DecodedSystemDelay(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 3)
            {
                // The reply is taken as it is: the largest delay the word can carry is the maximum.
                dataType = new SystemDelay(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB, Payload.GetUWord(data, 0) / 100.0, data[2] != 0, ushort.MaxValue / 100.0, ChannelType.None);
                dataValid = true;
            }
        }
    }
}
