using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetGenerator, the payload of SetGenerator, into a Generator. Only a
    /// payload of exactly 5 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedGenerator : DecodedDataPackge
    {
        public DecodedGenerator(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 5)
            {
                dataType = new Generator(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB, Payload.GetUWord(data, 0), Payload.GetWord(data, 2) / 10.0, data[4], ChannelType.None);
                dataValid = true;
            }
        }
    }
}
