namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Liest die gemessene Leistung eines Verstärkerkanals nach einer Messung (StartMeasure).
    /// </summary>
    public class GetAmpPower : DataPackage
    {
        /// <summary>
        /// Liest die gemessene Leistung eines Verstärkerkanals.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="channel">Kanal als Bit (Kanal 3 = 4)</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetAmpPower(int deviceAddr, int channel, int retry, int send_id)
            : base(deviceAddr, CommandId.GetAmpPower, retry, send_id)
        {
            decoder = typeof(DecodedAmpPower);
            addr_msb = (byte)channel;
        }
    }
}
