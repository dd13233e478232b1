using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetSwitchConfiguration : DataPackage
    {
        /// <summary>
        /// Setzt die Konfiguration eines Schaltkontakts (SetSwitchConfiguration).
        /// </summary>
        /// <param name="switchConfiguration">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetSwitchConfiguration(SwitchConfiguration switchConfiguration, int retry, int send_id)
            : base(switchConfiguration.DeviceAddr, CommandId.SetSwitchConfiguration, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)switchConfiguration.DspAddrMsb;
            addr_lsb = (byte)switchConfiguration.DspAddrLsb;
            data = new byte[4];
            data[0] = (byte)switchConfiguration.CloseCommand;
            data[1] = (byte)switchConfiguration.CloseValue;
            data[2] = (byte)switchConfiguration.OpenCommand;
            data[3] = (byte)switchConfiguration.OpenValue;
        }
    }
}
