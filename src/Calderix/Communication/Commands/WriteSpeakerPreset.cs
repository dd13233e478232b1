namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Schreibt eine Lautsprecherbeschreibung (256 Bytes, SpeakerDatabase.CalderixSpeakerData.GetArray)
    /// als Lautsprecher Preset ins Gerät.
    /// </summary>
    public class WriteSpeakerPreset : DataPackage
    {
        /// <summary>
        /// Schreibt eine Lautsprecherbeschreibung als Lautsprecher Preset ins Gerät.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="presetNumber">Lautsprecher Preset Nummer</param>
        /// <param name="speakerData">Lautsprecherbeschreibung</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public WriteSpeakerPreset(int deviceAddr, int presetNumber, byte[] speakerData, int retry, int send_id)
            : base(deviceAddr, CommandId.WriteSpeakerPreset, retry, send_id)
        {
            Flags = DataFlowFlags.ALLOW_TO_MERGE;
            addr_msb = (byte)presetNumber;
            data = (byte[])speakerData.Clone();
        }
    }
}
