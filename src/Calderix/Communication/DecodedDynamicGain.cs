using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetDynamicGain, the payload of SetDynamicGain, into a DynamicGain. Only
    /// a payload of exactly 2 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedDynamicGain : DecodedDataPackge
    {
        public DecodedDynamicGain(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 2)
            {
                dataType = new DynamicGain(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB, Payload.GetWord(data, 0) / 10.0);
                dataValid = true;
            }
        }
    }
}
