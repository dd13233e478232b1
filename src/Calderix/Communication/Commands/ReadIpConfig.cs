using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class ReadIpConfig : DataPackage
    {
        /// <summary>
        /// Liest die IP Einstellungen (ReadIpConfig); die Antwort entschlüsselt DecodedIpConfig. Der Wert kann nur gelesen
        /// werden, der Befehl ist deshalb Set und Get des DataTypes.
        /// </summary>
        /// <param name="ipConfig">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public ReadIpConfig(IpConfig ipConfig, int retry, int send_id)
            : base(ipConfig.DeviceAddr, CommandId.ReadIpConfig, retry, send_id)
        {
            decoder = typeof(DecodedIpConfig);
            addr_msb = (byte)ipConfig.DspAddrMsb;
            addr_lsb = (byte)ipConfig.DspAddrLsb;
        }
    }
}
