using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetCurrentAmplifierPreset, the payload of SetCurrentAmplifierPreset,
    /// into a CurrentAmplifierPreset. Only a payload of exactly 22 bytes is valid; any other length
    /// leaves dataValid unset.
    /// </summary>
    public class DecodedCurrentAmplifierPreset : DecodedDataPackge
    {
        public DecodedCurrentAmplifierPreset(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 22)
            {
                dataType = new CurrentAmplifierPreset(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB, data[0], Payload.GetText(data, 5, CurrentAmplifierPreset.MaxLength), Payload.GetWord(data, 1) / 10.0, Payload.GetUWord(data, 3));
                dataValid = true;
            }
        }
    }
}
