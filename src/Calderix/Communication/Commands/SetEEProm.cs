namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Wählt das EEPROM (Chip Adresse, z.B. CommandId.EEPromChip) für die folgenden ReadEEProm und
    /// WriteEEProm Befehle.
    /// </summary>
    public class SetEEProm : DataPackage
    {
        /// <summary>
        /// Wählt das EEPROM für die folgenden Lese- und Schreibbefehle.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="eeaddr">Chip Adresse des EEPROMs</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetEEProm(int deviceAddr, byte eeaddr, int retry, int send_id)
            : base(deviceAddr, CommandId.SetEEProm, eeaddr, retry, send_id)
        {
            Flags = DataFlowFlags.ALLOW_TO_MERGE;
        }
    }
}
