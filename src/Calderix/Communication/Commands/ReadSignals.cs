using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class ReadSignals : DataPackage
    {
        /// <summary>
        /// Liest die Pegel aller Kanäle (ReadSignals); die Antwort entschlüsselt DecodedSignals. Der Wert kann nur gelesen
        /// werden, der Befehl ist deshalb Set und Get des DataTypes.
        /// </summary>
        /// <param name="signals">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public ReadSignals(Signals signals, int retry, int send_id)
            : base(signals.DeviceAddr, CommandId.ReadSignals, retry, send_id)
        {
            decoder = typeof(DecodedSignals);
            addr_msb = (byte)signals.DspAddrMsb;
            addr_lsb = (byte)signals.DspAddrLsb;
        }
    }
}
