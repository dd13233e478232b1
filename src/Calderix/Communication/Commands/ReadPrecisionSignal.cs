using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class ReadPrecisionSignal : DataPackage
    {
        /// <summary>
        /// Liest den genauen Pegel eines Kanals (ReadPrecisionSignal); die Antwort entschlüsselt DecodedPrecisionSignal. Der Wert kann nur gelesen
        /// werden, der Befehl ist deshalb Set und Get des DataTypes.
        /// </summary>
        /// <param name="precisionSignal">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public ReadPrecisionSignal(PrecisionSignal precisionSignal, int retry, int send_id)
            : base(precisionSignal.DeviceAddr, CommandId.ReadPrecisionSignal, retry, send_id)
        {
            decoder = typeof(DecodedPrecisionSignal);
            addr_msb = (byte)precisionSignal.DspAddrMsb;
            addr_lsb = (byte)precisionSignal.DspAddrLsb;
        }
    }
}
