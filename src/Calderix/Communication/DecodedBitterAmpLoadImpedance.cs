using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of ReadBittnerAmpLoadImpedance into a BitterAmpLoadImpedance. Only a
    /// payload of exactly 6 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedBitterAmpLoadImpedance : DecodedDataPackge
    {
        public DecodedBitterAmpLoadImpedance(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 6)
            {
                dataType = new BitterAmpLoadImpedance(pkg.DeviceAddr, Payload.GetUWord(data, 0), data[2] != 0, Payload.GetUWord(data, 3), data[5] != 0);
                dataValid = true;
            }
        }
    }
}
