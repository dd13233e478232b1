namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Startet das Gerät neu, z.B. nachdem das EEPROM einer Fernbedienung beschrieben wurde.
    /// </summary>
    public class DeviceSystemReset : DataPackage
    {
        /// <summary>
        /// Startet das Gerät neu.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public DeviceSystemReset(int deviceAddr, int retry, int send_id)
            : base(deviceAddr, CommandId.DeviceSystemReset, retry, send_id)
        {
            Flags = DataFlowFlags.ALLOW_TO_MERGE;
        }
    }
}
