using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetVolume, the payload of SetVolume, into a Volume. Only a payload of
    /// exactly 4 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedVolume : DecodedDataPackge
    {
        public DecodedVolume(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 4)
            {
                dataType = new Volume(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB, Payload.GetWord(data, 0) / 10.0, data[3]);
                dataValid = true;
            }
        }
    }
}
