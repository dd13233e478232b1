using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class ReadPositionSensor : DataPackage
    {
        /// <summary>
        /// Liest den Wert des Lagesensors (ReadPositionSensor); die Antwort entschlüsselt DecodedPositionSensor. Der Wert kann nur gelesen
        /// werden, der Befehl ist deshalb Set und Get des DataTypes.
        /// </summary>
        /// <param name="positionSensor">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public ReadPositionSensor(PositionSensor positionSensor, int retry, int send_id)
            : base(positionSensor.DeviceAddr, CommandId.ReadPositionSensor, retry, send_id)
        {
            decoder = typeof(DecodedPositionSensor);
            addr_msb = (byte)positionSensor.DspAddrMsb;
            addr_lsb = (byte)positionSensor.DspAddrLsb;
        }
    }
}
