using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetPresetName : DataPackage
    {
        /// <summary>
        /// Setzt den Namen eines gespeicherten Presets (SetPresetName).
        /// </summary>
        /// <param name="presetName">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetPresetName(PresetName presetName, int retry, int send_id)
            : base(presetName.DeviceAddr, CommandId.SetPresetName, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)presetName.DspAddrMsb;
            addr_lsb = (byte)presetName.DspAddrLsb;
            data = new byte[16];
            Payload.PutText(data, 0, PresetName.MaxLength, presetName.Name);
        }
    }
}
