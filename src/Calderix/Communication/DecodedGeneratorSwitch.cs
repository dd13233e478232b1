using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetGeneratorSwitch, the payload of SetGeneratorSwitch, into a
    /// GeneratorSwitch. Only a payload of exactly 1 byte is valid; any other length leaves
    /// dataValid unset.
    /// </summary>
    public class DecodedGeneratorSwitch : DecodedDataPackge
    {
        public DecodedGeneratorSwitch(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 1)
            {
                GeneratorSwitch generatorSwitch = new GeneratorSwitch(pkg.DeviceAddr, pkg.ADR_MSB, pkg.ADR_MSB, ChannelType.None);
                generatorSwitch.On = data[0] != 0;
                dataType = generatorSwitch;
                dataValid = true;
            }
        }
    }
}
