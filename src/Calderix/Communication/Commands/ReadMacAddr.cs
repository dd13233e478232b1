using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class ReadMacAddr : DataPackage
    {
        /// <summary>
        /// Liest die MAC Adresse (ReadMacAddr); die Antwort entschlüsselt DecodedMacAddr. Der Wert kann nur gelesen
        /// werden, der Befehl ist deshalb Set und Get des DataTypes.
        /// </summary>
        /// <param name="macAddr">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public ReadMacAddr(MacAddr macAddr, int retry, int send_id)
            : base(macAddr.DeviceAddr, CommandId.ReadMacAddr, retry, send_id)
        {
            decoder = typeof(DecodedMacAddr);
            addr_msb = (byte)macAddr.DspAddrMsb;
            addr_lsb = (byte)macAddr.DspAddrLsb;
        }
    }
}
