using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetXperienceSubLevel, the payload of SetXperienceSubLevel, into a
    /// XperienceSubLevel. Only a payload of exactly 2 bytes is valid; any other length leaves
    /// dataValid unset.
    /// </summary>
    public class DecodedXperienceSubLevel : DecodedDataPackge
    {
        public DecodedXperienceSubLevel(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 2)
            {
                dataType = new XperienceSubLevel(pkg.DeviceAddr, Payload.GetWord(data, 0) / 10.0);
                dataValid = true;
            }
        }
    }
}
