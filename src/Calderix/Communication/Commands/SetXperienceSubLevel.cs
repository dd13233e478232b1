using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetXperienceSubLevel : DataPackage
    {
        /// <summary>
        /// Setzt den Sub Level (SetXperienceSubLevel).
        /// </summary>
        /// <param name="xperienceSubLevel">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetXperienceSubLevel(XperienceSubLevel xperienceSubLevel, int retry, int send_id)
            : base(xperienceSubLevel.DeviceAddr, CommandId.SetXperienceSubLevel, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)xperienceSubLevel.DspAddrMsb;
            addr_lsb = (byte)xperienceSubLevel.DspAddrLsb;
            data = new byte[2];
            Payload.PutWord(data, 0, Payload.Tenth(xperienceSubLevel.SubLevel));
        }
    }
}
