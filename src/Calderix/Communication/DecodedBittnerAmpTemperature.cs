using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of ReadBittnerAmpTemperature into a BittnerAmpTemperature. Only a payload
    /// of exactly 4 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedBittnerAmpTemperature : DecodedDataPackge
    {
        public DecodedBittnerAmpTemperature(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 4)
            {
                dataType = new BittnerAmpTemperature(pkg.DeviceAddr, Payload.GetWord(data, 0), Payload.GetWord(data, 2));
                dataValid = true;
            }
        }
    }
}
