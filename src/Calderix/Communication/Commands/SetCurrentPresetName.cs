using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetCurrentPresetName : DataPackage
    {
        /// <summary>
        /// Setzt Nummer und Namen des laufenden Presets (SetCurrentPresetName).
        /// </summary>
        /// <param name="currentPresetName">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetCurrentPresetName(CurrentPresetName currentPresetName, int retry, int send_id)
            : base(currentPresetName.DeviceAddr, CommandId.SetCurrentPresetName, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)currentPresetName.DspAddrMsb;
            addr_lsb = (byte)currentPresetName.DspAddrLsb;
            data = new byte[17];
            data[0] = (byte)currentPresetName.Nr;
            Payload.PutText(data, 1, CurrentPresetName.MaxLength, currentPresetName.Name);
        }
    }
}
