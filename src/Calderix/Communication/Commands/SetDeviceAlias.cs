using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetDeviceAlias : DataPackage
    {
        /// <summary>
        /// Setzt den Alias Namen des Geräts (SetDeviceAlias).
        /// </summary>
        /// <param name="deviceAlias">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetDeviceAlias(DeviceAlias deviceAlias, int retry, int send_id)
            : base(deviceAlias.DeviceAddr, CommandId.SetDeviceAlias, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)deviceAlias.DspAddrMsb;
            addr_lsb = (byte)deviceAlias.DspAddrLsb;
            data = new byte[16];
            Payload.PutText(data, 0, DeviceAlias.MaxLength, deviceAlias.Name);
        }
    }
}
