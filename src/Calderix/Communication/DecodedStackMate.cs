using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetStackMate, the payload of SetStackMate, into a StackMate. Only a
    /// payload of exactly 2 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedStackMate : DecodedDataPackge
    {
        public DecodedStackMate(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 2)
            {
                dataType = new StackMate(pkg.DeviceAddr, data[0], data[1]);
                dataValid = true;
            }
        }
    }
}
