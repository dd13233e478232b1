using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class ReadBittnerAmpStatus : DataPackage
    {
        /// <summary>
        /// Liest den Status eines Verstärkers mit eigener Netzsteuerung (ReadBittnerAmpStatus); die Antwort entschlüsselt DecodedBittnerAmpStatus. Der Wert kann nur gelesen
        /// werden, der Befehl ist deshalb Set und Get des DataTypes.
        /// </summary>
        /// <param name="bittnerAmpStatus">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public ReadBittnerAmpStatus(BittnerAmpStatus bittnerAmpStatus, int retry, int send_id)
            : base(bittnerAmpStatus.DeviceAddr, CommandId.ReadBittnerAmpStatus, retry, send_id)
        {
            decoder = typeof(DecodedBittnerAmpStatus);
            addr_msb = (byte)bittnerAmpStatus.DspAddrMsb;
            addr_lsb = (byte)bittnerAmpStatus.DspAddrLsb;
        }
    }
}
