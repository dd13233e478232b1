using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetAmplifierPreset, the payload of SetAmplifierPreset, into an
    /// AmplifierPreset. Only a payload of exactly 20 bytes is valid; any other length leaves
    /// dataValid unset.
    /// </summary>
    public class DecodedAmplifierPreset : DecodedDataPackge
    {
        public DecodedAmplifierPreset(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 20)
            {
                dataType = new AmplifierPreset(pkg.DeviceAddr, pkg.ADR_LSB, Payload.GetText(data, 4, AmplifierPreset.MaxLength), Payload.GetWord(data, 0) / 10.0, Payload.GetUWord(data, 2));
                dataValid = true;
            }
        }
    }
}
