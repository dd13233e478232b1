using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of ReadPositionSensor into a PositionSensor. Only a payload of exactly 2
    /// bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedPositionSensor : DecodedDataPackge
    {
        public DecodedPositionSensor(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 2)
            {
                dataType = new PositionSensor(pkg.DeviceAddr, Payload.GetWord(data, 0));
                dataValid = true;
            }
        }
    }
}
