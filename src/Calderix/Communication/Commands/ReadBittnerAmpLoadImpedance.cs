using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class ReadBittnerAmpLoadImpedance : DataPackage
    {
        /// <summary>
        /// Liest die Lastimpedanzen eines Verstärkers mit eigener Netzsteuerung (ReadBittnerAmpLoadImpedance); die Antwort entschlüsselt DecodedBitterAmpLoadImpedance. Der Wert kann nur gelesen
        /// werden, der Befehl ist deshalb Set und Get des DataTypes.
        /// </summary>
        /// <param name="bitterAmpLoadImpedance">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public ReadBittnerAmpLoadImpedance(BitterAmpLoadImpedance bitterAmpLoadImpedance, int retry, int send_id)
            : base(bitterAmpLoadImpedance.DeviceAddr, CommandId.ReadBittnerAmpLoadImpedance, retry, send_id)
        {
            decoder = typeof(DecodedBitterAmpLoadImpedance);
            addr_msb = (byte)bitterAmpLoadImpedance.DspAddrMsb;
            addr_lsb = (byte)bitterAmpLoadImpedance.DspAddrLsb;
        }
    }
}
