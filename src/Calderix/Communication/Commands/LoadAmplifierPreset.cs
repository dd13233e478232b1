namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Lädt ein Verstärker Preset in einen Verstärkerkanal.
    /// </summary>
    public class LoadAmplifierPreset : DataPackage
    {
        /// <summary>
        /// Lädt ein Verstärker Preset in einen Verstärkerkanal.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="channel">Kanal als Bit (Kanal 3 = 4)</param>
        /// <param name="presetNumber">Verstärker Preset Nummer</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public LoadAmplifierPreset(int deviceAddr, int channel, int presetNumber, int retry, int send_id)
            : base(deviceAddr, CommandId.LoadAmplifierPreset, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            Flags = DataFlowFlags.ALLOW_TO_MERGE;
            addr_msb = (byte)channel;
            addr_lsb = (byte)presetNumber;
        }
    }
}
