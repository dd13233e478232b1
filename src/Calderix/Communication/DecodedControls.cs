using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of ReadControls into a Controls. Only a payload of exactly 5 bytes is
    /// valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedControls : DecodedDataPackge
    {
        public DecodedControls(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 5)
            {
                dataType = new Controls(pkg.DeviceAddr, Payload.GetBits(data[0]), Payload.GetWord(data, 2) / 10.0f, Payload.GetBits(data[1]), data[4]);
                dataValid = true;
            }
        }
    }
}
