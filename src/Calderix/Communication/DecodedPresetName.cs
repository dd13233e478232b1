using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetPresetName, the payload of SetPresetName, into a PresetName. Only a
    /// payload of exactly 16 bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedPresetName : DecodedDataPackge
    {
        public DecodedPresetName(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 16)
            {
                dataType = new PresetName(pkg.DeviceAddr, pkg.ADR_LSB, Payload.GetText(data, 0, PresetName.MaxLength));
                dataValid = true;
            }
        }
    }
}
