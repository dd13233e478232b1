using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Decodes the reply of GetRelais, the payload of SetRelais, into a Relais. Only a payload of
    /// exactly 1 byte is valid; any other length leaves dataValid unset.
    /// </summary>
    public class DecodedRelais : DecodedDataPackge
    {
        public DecodedRelais(ReceivedDataPackage pkg) : base(pkg)
        {
            byte[] data = pkg.Data;
            if (data.Length == 1)
            {
                Relais relais = new Relais(pkg.DeviceAddr, pkg.ADR_LSB);
                relais.On = data[0] != 0;
                dataType = relais;
                dataValid = true;
            }
        }
    }
}
