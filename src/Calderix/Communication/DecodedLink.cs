using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetLink, the payload of SetLink, into a Link. Only a payload of exactly
    /// 1 byte is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedLink : DecodedDataPackge
    {
        public DecodedLink(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 1)
            {
                dataType = new Link(pkg.DeviceAddr, data[0]);
                dataValid = true;
            }
        }
    }
}
