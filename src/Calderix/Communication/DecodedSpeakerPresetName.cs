using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetSpeakerPresetName, the payload of SetSpeakerPresetName, into a
    /// SpeakerPresetName. Only a payload of exactly 21 bytes is valid; any other length leaves
    /// dataValid unset.
    /// </summary>
    public class DecodedSpeakerPresetName : DecodedDataPackge
    {
        public DecodedSpeakerPresetName(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 21)
            {
                dataType = new SpeakerPresetName(pkg.DeviceAddr, pkg.ADR_LSB, Payload.GetText(data, 5, SpeakerPresetName.MaxLength), data[0], Payload.GetUWord(data, 1), Payload.GetUWord(data, 3));
                dataValid = true;
            }
        }
    }
}
