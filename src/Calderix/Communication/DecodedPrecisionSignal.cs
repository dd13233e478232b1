using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of ReadPrecisionSignal into a PrecisionSignal. Only a payload of exactly 2
    /// bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedPrecisionSignal : DecodedDataPackge
    {
        public DecodedPrecisionSignal(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 2)
            {
                dataType = new PrecisionSignal(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_LSB, pkg.ADR_MSB, pkg.ADR_LSB, 0, Payload.GetWord(data, 0) / 10.0);
                dataValid = true;
            }
        }
    }
}
