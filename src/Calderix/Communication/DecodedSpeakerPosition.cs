using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetSpeakerPosition, the payload of SetSpeakerPosition, into a
    /// SpeakerPosition. Only a payload of exactly 6 bytes is valid; any other length leaves
    /// dataValid unset.
    /// </summary>
    public class DecodedSpeakerPosition : DecodedDataPackge
    {
        public DecodedSpeakerPosition(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 6)
            {
                dataType = new SpeakerPosition(pkg.DeviceAddr, pkg.ADR_MSB, Payload.GetWord(data, 0), Payload.GetWord(data, 2), Payload.GetWord(data, 4));
                dataValid = true;
            }
        }
    }
}
