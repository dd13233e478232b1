namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Liest Bytes aus dem mit SetEEProm gewählten EEPROM. Adresse MSB/LSB, ein Datenbyte Anzahl;
    /// das Payload der Antwort sind die gelesenen Bytes (ReceivedDataPackage.Data).
    /// </summary>
    public class ReadEEProm : DataPackage
    {
        /// <summary>
        /// Liest Bytes aus dem EEPROM.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="startAddr">Adresse im EEPROM</param>
        /// <param name="readCount">Anzahl Bytes, höchstens 255</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public ReadEEProm(int deviceAddr, int startAddr, int readCount, int retry, int send_id)
            : base(deviceAddr, CommandId.ReadEEProm, startAddr >> 8, startAddr & 0xFF, readCount, retry, send_id)
        {
            Flags = DataFlowFlags.ALLOW_TO_MERGE;
            decoder = typeof(DecodedDataPackge);
        }
    }
}
