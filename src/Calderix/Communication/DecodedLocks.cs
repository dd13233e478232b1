using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetLocks, the payload of SetLocks, into a Locks. Only a payload of
    /// exactly 1 byte is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedLocks : DecodedDataPackge
    {
        public DecodedLocks(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 1)
            {
                dataType = new Locks(pkg.DeviceAddr, data[0] != 0);
                dataValid = true;
            }
        }
    }
}
