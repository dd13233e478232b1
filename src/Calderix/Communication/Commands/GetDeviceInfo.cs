namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Fragt die Geräteinfo ab (Geräteklasse, Firmware Version); gleicher Befehl wie
    /// HighPriorityScan, aber ohne Vorrang. Die Antwort wird als DecodedDeviceInfo entschlüsselt.
    /// </summary>
    public class GetDeviceInfo : DataPackage
    {
        /// <summary>
        /// Fragt die Geräteinfo ab.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetDeviceInfo(int deviceAddr, int retry, int send_id)
            : base(deviceAddr, CommandId.DeviceInfo, 0, 0, (byte)0x01, retry, send_id, DataFlowFlags.ALLOW_TO_MERGE)
        {
            decoder = typeof(DecodedDeviceInfo);
        }
    }
}
