using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetBittnerStandby : DataPackage
    {
        /// <summary>
        /// Setzt den Standby eines Verstärkers mit eigener Netzsteuerung (SetBittnerStandby).
        /// </summary>
        /// <param name="bittnerStandby">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetBittnerStandby(BittnerStandby bittnerStandby, int retry, int send_id)
            : base(bittnerStandby.DeviceAddr, CommandId.SetBittnerStandby, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)bittnerStandby.DspAddrMsb;
            addr_lsb = (byte)bittnerStandby.DspAddrLsb;
            data = new byte[1];
            data[0] = Payload.Bool(bittnerStandby.Standby);
        }
    }
}
