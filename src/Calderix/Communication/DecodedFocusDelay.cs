using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetFocusDelay, the payload of SetFocusDelay, into a FocusDelay. Only a
    /// payload of exactly 2 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedFocusDelay : DecodedDataPackge
    {
        public DecodedFocusDelay(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 2)
            {
                dataType = new FocusDelay(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_LSB, Payload.GetUWord(data, 0) / 100.0);
                dataValid = true;
            }
        }
    }
}
