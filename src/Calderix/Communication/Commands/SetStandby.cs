using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetStandby : DataPackage
    {
        /// <summary>
        /// Setzt den Standby eines Geräts (Standby).
        /// </summary>
        /// <param name="standby">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetStandby(Standby standby, int retry, int send_id)
            : base(standby.DeviceAddr, CommandId.Standby, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)standby.DspAddrMsb;
            addr_lsb = (byte)standby.DspAddrLsb;
            data = new byte[1];
            data[0] = Payload.Bool(standby.IsStandby);
        }
    }
}
