using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetPasswordLockControl, the payload of SetPasswordLockControl, into a
    /// PasswordLockControl. Only a payload of exactly 18 bytes is valid; any other length leaves
    /// dataValid unset.
    /// </summary>
    public class DecodedPasswordLockControl : DecodedDataPackge
    {
        public DecodedPasswordLockControl(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 18)
            {
                // The reply only confirms; the control keeps no values from it.
                dataType = new PasswordLockControl(pkg.DeviceAddr);
                dataValid = true;
            }
        }
    }
}
