using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetMono, the payload of SetMono, into a Mono. Only a payload of exactly
    /// 1 byte is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedMono : DecodedDataPackge
    {
        public DecodedMono(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 1)
            {
                dataType = new Mono(pkg.DeviceAddr, data[0] != 0);
                dataValid = true;
            }
        }
    }
}
