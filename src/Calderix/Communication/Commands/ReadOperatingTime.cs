using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class ReadOperatingTime : DataPackage
    {
        /// <summary>
        /// Liest die Betriebszeit (ReadOperatingTime); die Antwort entschlüsselt DecodedOperatingTime. Der Wert kann nur gelesen
        /// werden, der Befehl ist deshalb Set und Get des DataTypes.
        /// </summary>
        /// <param name="operatingTime">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public ReadOperatingTime(OperatingTime operatingTime, int retry, int send_id)
            : base(operatingTime.DeviceAddr, CommandId.ReadOperatingTime, retry, send_id)
        {
            decoder = typeof(DecodedOperatingTime);
            addr_msb = (byte)operatingTime.DspAddrMsb;
            addr_lsb = (byte)operatingTime.DspAddrLsb;
        }
    }
}
