using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetAutoPowerSave, the payload of SetAutoPowerSave, into an
    /// AutoPowerSave. Only a payload of exactly 2 bytes is valid; any other length leaves dataValid
    /// unset.
    /// </summary>
    public class DecodedAutoPowerSave : DecodedDataPackge
    {
        public DecodedAutoPowerSave(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 2)
            {
                dataType = new AutoPowerSave(pkg.DeviceAddr, Payload.GetUWord(data, 0));
                dataValid = true;
            }
        }
    }
}
