using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetCurrentPreset : DataPackage
    {
        /// <summary>
        /// Lädt das Preset Nr des DataTypes (LoadPreset: MSB 1, LSB Preset Nummer).
        /// </summary>
        /// <param name="currentPreset">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetCurrentPreset(CurrentPreset currentPreset, int retry, int send_id)
            : base(currentPreset.DeviceAddr, CommandId.LoadPreset, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            // The preset number goes in the LSB and the one data byte stays 0 (CmdPresetFunctionData).
            addr_msb = (byte)currentPreset.DspAddrMsb;
            addr_lsb = (byte)currentPreset.Nr;
        }
    }
}
