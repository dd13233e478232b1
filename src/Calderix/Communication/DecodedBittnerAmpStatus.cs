using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of ReadBittnerAmpStatus into a BittnerAmpStatus. Only a payload of exactly
    /// 2 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedBittnerAmpStatus : DecodedDataPackge
    {
        public DecodedBittnerAmpStatus(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 2)
            {
                bool[] alarms = Payload.GetBits(data[1]);
                dataType = new BittnerAmpStatus(pkg.DeviceAddr, data[0] != 0, alarms[0], alarms[1], alarms[2], alarms[3], alarms[4], alarms[5], alarms[6], alarms[7]);
                dataValid = true;
            }
        }
    }
}
