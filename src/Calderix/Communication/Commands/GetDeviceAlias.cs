using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetDeviceAlias : DataPackage
    {
        /// <summary>
        /// Fordert den Alias Namen des Geräts an (GetDeviceAlias); die Antwort entschlüsselt DecodedDeviceAlias.
        /// </summary>
        /// <param name="deviceAlias">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetDeviceAlias(DeviceAlias deviceAlias, int retry, int send_id)
            : base(deviceAlias.DeviceAddr, CommandId.GetDeviceAlias, retry, send_id)
        {
            decoder = typeof(DecodedDeviceAlias);
            addr_msb = (byte)deviceAlias.DspAddrMsb;
            addr_lsb = (byte)deviceAlias.DspAddrLsb;
        }
    }
}
