using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetCurrentPresetName, the payload of SetCurrentPresetName, into a
    /// CurrentPresetName. Only a payload of exactly 17 bytes is valid; any other length leaves
    /// dataValid unset.
    /// </summary>
    public class DecodedCurrentPresetName : DecodedDataPackge
    {
        public DecodedCurrentPresetName(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 17)
            {
                dataType = new CurrentPresetName(pkg.DeviceAddr, data[0], Payload.GetText(data, 1, CurrentPresetName.MaxLength));
                dataValid = true;
            }
        }
    }
}
