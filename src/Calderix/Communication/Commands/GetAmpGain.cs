namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Liest die gemessene Verstärkung eines Verstärkerkanals nach einer Messung (StartMeasure).
    /// </summary>
    public class GetAmpGain : DataPackage
    {
        /// <summary>
        /// Liest die gemessene Verstärkung eines Verstärkerkanals.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="channel">Kanal als Bit (Kanal 3 = 4)</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetAmpGain(int deviceAddr, int channel, int retry, int send_id)
            : base(deviceAddr, CommandId.GetAmpGain, retry, send_id)
        {
            decoder = typeof(DecodedAmpGain);
            addr_msb = (byte)channel;
        }
    }
}
