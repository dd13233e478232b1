namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Speichert die aktuelle Einstellung des Geräts als Preset. Adresse wie beim Laden eines
    /// Presets (CommandId.LoadPreset): MSB 1, LSB Preset Nummer.
    /// </summary>
    public class SavePreset : DataPackage
    {
        /// <summary>
        /// Speichert die aktuelle Einstellung des Geräts als Preset.
        /// </summary>
        /// <param name="deviceAddr">Ziel Gerät</param>
        /// <param name="number">Preset Nummer</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SavePreset(int deviceAddr, int number, int retry, int send_id)
            : base(deviceAddr, CommandId.SavePreset, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = 0x01;
            addr_lsb = (byte)number;
        }
    }
}
