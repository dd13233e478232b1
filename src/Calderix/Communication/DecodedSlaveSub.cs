using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetSlaveSub, the payload of SetSlaveSub, into a SlaveSub. Only a
    /// payload of exactly 1 byte is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedSlaveSub : DecodedDataPackge
    {
        public DecodedSlaveSub(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 1)
            {
                dataType = new SlaveSub(pkg.DeviceAddr, data[0] != 0);
                dataValid = true;
            }
        }
    }
}
