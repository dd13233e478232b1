using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetCurrentSpeakerPreset, the payload of SetCurrentSpeakerPreset, into a
    /// CurrentSpeakerPreset. Only a payload of exactly 6 bytes is valid; any other length leaves
    /// dataValid unset.
    /// </summary>
    public class DecodedCurrentSpeakerPreset : DecodedDataPackge
    {
        public DecodedCurrentSpeakerPreset(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 6)
            {
                CurrentSpeakerPreset preset = new CurrentSpeakerPreset(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB);
                preset.LoadSpeaker(data[1], Payload.GetUWord(data, 2), Payload.GetUWord(data, 4), data[0]);
                dataType = preset;
                dataValid = true;
            }
        }
    }
}
