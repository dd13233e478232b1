using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetGainLine, the payload of SetGainLine, into a FocusGainLine. Only a
    /// payload of exactly 2 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedFocusGainLine : DecodedDataPackge
    {
        public DecodedFocusGainLine(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 2)
            {
                dataType = new FocusGainLine(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_LSB, Payload.GetWord(data, 0) / 10.0);
                dataValid = true;
            }
        }
    }
}
