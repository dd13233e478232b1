using Calderix.AmplifierSetup;
using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.Communication
{
    /// <summary>
    /// Antwort auf GetAmpGain: Byte 0-1 Verstärkung in 1/10 dB (word, big endian, mit
    /// Vorzeichen), Byte 2 ungleich 0 wenn die Messung gültig war. Kanal aus dem Adress MSB.
    /// DataType ist ein AmpGain.
    /// </summary>
    public class DecodedAmpGain : DecodedDataPackge
    {
        public DecodedAmpGain(ReceivedDataPackage pkg) : base(pkg)
        {
            if (pkg.Data.Length >= 3)
            {
                short word = Payload.GetWord(pkg.Data, 0);
                dataType = new AmpGain(pkg.DeviceAddr, pkg.ADR_MSB, word / 10.0, pkg.Data[2] != 0);
                dataValid = true;
            }
        }
    }
}
