using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of ReadMacAddr into a MacAddr. Only a payload of exactly 6 bytes is valid;
    /// any other length leaves dataValid unset.
    /// </summary>
    public class DecodedMacAddr : DecodedDataPackge
    {
        public DecodedMacAddr(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 6)
            {
                dataType = new MacAddr(pkg.DeviceAddr, Payload.GetBytes(data, 0, 6));
                dataValid = true;
            }
        }
    }
}
