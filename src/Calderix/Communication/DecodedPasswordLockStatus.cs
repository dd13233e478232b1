using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of ReadPasswordLockStatus into a PasswordLockStatus. Only a payload of
    /// exactly 2 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedPasswordLockStatus : DecodedDataPackge
    {
        public DecodedPasswordLockStatus(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 2)
            {
                dataType = new PasswordLockStatus(pkg.DeviceAddr, data[0] != 0, data[1] != 0);
                dataValid = true;
            }
        }
    }
}
