namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Startet die Messung des Verstärkers an einem Kanal. Die Antwort ist nur die Quittung; die
    /// Ergebnisse liest man danach mit GetAmpGain und GetAmpPower.
    /// </summary>
    public class StartMeasure : DataPackage
    {
        /// <summary>
        /// Startet die Messung des Verstärkers an einem Kanal.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="channel">Kanal als Bit (Kanal 3 = 4)</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public StartMeasure(int deviceAddr, int channel, int retry, int send_id)
            : base(deviceAddr, CommandId.StartMeasure, (byte)0x01, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)channel;
        }
    }
}
