using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class ReadBittnerAmpTemperature : DataPackage
    {
        /// <summary>
        /// Liest die Temperaturen eines Verstärkers mit eigener Netzsteuerung (ReadBittnerAmpTemperature); die Antwort entschlüsselt DecodedBittnerAmpTemperature. Der Wert kann nur gelesen
        /// werden, der Befehl ist deshalb Set und Get des DataTypes.
        /// </summary>
        /// <param name="bittnerAmpTemperature">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public ReadBittnerAmpTemperature(BittnerAmpTemperature bittnerAmpTemperature, int retry, int send_id)
            : base(bittnerAmpTemperature.DeviceAddr, CommandId.ReadBittnerAmpTemperature, retry, send_id)
        {
            decoder = typeof(DecodedBittnerAmpTemperature);
            addr_msb = (byte)bittnerAmpTemperature.DspAddrMsb;
            addr_lsb = (byte)bittnerAmpTemperature.DspAddrLsb;
        }
    }
}
