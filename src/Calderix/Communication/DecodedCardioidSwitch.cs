using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetCardioidSwitch, the payload of SetCardioidSwitch, into a
    /// CardioidSwitch. Only a payload of exactly 1 byte is valid; any other length leaves dataValid
    /// unset.
    /// </summary>
    public class DecodedCardioidSwitch : DecodedDataPackge
    {
        public DecodedCardioidSwitch(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 1)
            {
                dataType = new CardioidSwitch(pkg.DeviceAddr, data[0] != 0);
                dataValid = true;
            }
        }
    }
}
