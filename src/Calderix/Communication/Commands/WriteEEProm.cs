namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Schreibt Bytes in das mit SetEEProm gewählte EEPROM. Adresse MSB/LSB (big endian wie im
    /// EEF Export), dann die Bytes.
    /// </summary>
    public class WriteEEProm : DataPackage
    {
        /// <summary>
        /// Schreibt Bytes in das EEPROM.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="addr">Adresse im EEPROM</param>
        /// <param name="data">Die Bytes</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public WriteEEProm(int deviceAddr, ushort addr, byte[] data, int retry, int send_id)
            : base(deviceAddr, CommandId.WriteEEProm, retry, send_id)
        {
            Flags = DataFlowFlags.ALLOW_TO_MERGE;
            addr_msb = (byte)(addr >> 8);
            addr_lsb = (byte)addr;
            this.data = (byte[])data.Clone();
        }
    }
}
