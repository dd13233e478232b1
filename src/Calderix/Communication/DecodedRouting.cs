using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetRouting, the payload of SetRouting, into a Routing. Only a payload
    /// of exactly 3 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedRouting : DecodedDataPackge
    {
        public DecodedRouting(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 3)
            {
                dataType = new Routing(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_LSB, pkg.ADR_MSB, pkg.ADR_LSB, Payload.GetWord(data, 0) / 10.0, data[2]);
                dataValid = true;
            }
        }
    }
}
