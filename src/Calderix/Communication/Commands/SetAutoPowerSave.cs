using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetAutoPowerSave : DataPackage
    {
        /// <summary>
        /// Setzt die Auto Power Save Zeit (SetAutoPowerSave).
        /// </summary>
        /// <param name="autoPowerSave">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetAutoPowerSave(AutoPowerSave autoPowerSave, int retry, int send_id)
            : base(autoPowerSave.DeviceAddr, CommandId.SetAutoPowerSave, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)autoPowerSave.DspAddrMsb;
            addr_lsb = (byte)autoPowerSave.DspAddrLsb;
            data = new byte[2];
            Payload.PutWord(data, 0, autoPowerSave.Time);
        }
    }
}
