using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class ReadControls : DataPackage
    {
        /// <summary>
        /// Liest den Gerätestatus (Verstärker, Eingänge, Temperatur, Spannung) (ReadControls); die Antwort entschlüsselt DecodedControls. Der Wert kann nur gelesen
        /// werden, der Befehl ist deshalb Set und Get des DataTypes.
        /// </summary>
        /// <param name="controls">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public ReadControls(Controls controls, int retry, int send_id)
            : base(controls.DeviceAddr, CommandId.ReadControls, retry, send_id)
        {
            decoder = typeof(DecodedControls);
            addr_msb = (byte)controls.DspAddrMsb;
            addr_lsb = (byte)controls.DspAddrLsb;
        }
    }
}
