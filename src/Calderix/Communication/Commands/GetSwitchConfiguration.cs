using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetSwitchConfiguration : DataPackage
    {
        /// <summary>
        /// Fordert die Konfiguration eines Schaltkontakts an (GetSwitchConfiguration); die Antwort entschlüsselt DecodedSwitchConfiguration.
        /// </summary>
        /// <param name="switchConfiguration">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetSwitchConfiguration(SwitchConfiguration switchConfiguration, int retry, int send_id)
            : base(switchConfiguration.DeviceAddr, CommandId.GetSwitchConfiguration, retry, send_id)
        {
            decoder = typeof(DecodedSwitchConfiguration);
            addr_msb = (byte)switchConfiguration.DspAddrMsb;
            addr_lsb = (byte)switchConfiguration.DspAddrLsb;
        }
    }
}
