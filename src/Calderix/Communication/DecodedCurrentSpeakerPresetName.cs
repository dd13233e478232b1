using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetCurrentSpeakerPresetName, the payload of
    /// SetCurrentSpeakerPresetName, into a CurrentSpeakerPresetName. Only a payload of exactly 23
    /// bytes is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedCurrentSpeakerPresetName : DecodedDataPackge
    {
        public DecodedCurrentSpeakerPresetName(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 23)
            {
                dataType = new CurrentSpeakerPresetName(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB, data[0], Payload.GetText(data, 7, CurrentSpeakerPresetName.MaxLength), data[1], Payload.GetUWord(data, 2), data[4], data[5], data[6]);
                dataValid = true;
            }
        }
    }
}
