using Calderix.AmplifierSetup;
using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Antwort auf GetAmpPower: Byte 0-1 Leistung in W (word, big endian), Byte 2 ungleich 0
    /// wenn die Messung gültig war. Kanal aus dem Adress MSB. DataType ist ein AmpPower.
    /// </summary>
    public class DecodedAmpPower : DecodedDataPackge
    {
        public DecodedAmpPower(ReceivedDataPackage pkg) : base(pkg)
        {
            if (pkg.Data.Length >= 3)
            {
                int power = Payload.GetUWord(pkg.Data, 0);
                dataType = new AmpPower(pkg.DeviceAddr, pkg.ADR_MSB, power, pkg.Data[2] != 0);
                dataValid = true;
            }
        }
    }
}
