using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetAutoPowerSave : DataPackage
    {
        /// <summary>
        /// Fordert die Auto Power Save Zeit an (GetAutoPowerSave); die Antwort entschlüsselt DecodedAutoPowerSave.
        /// </summary>
        /// <param name="autoPowerSave">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetAutoPowerSave(AutoPowerSave autoPowerSave, int retry, int send_id)
            : base(autoPowerSave.DeviceAddr, CommandId.GetAutoPowerSave, retry, send_id)
        {
            decoder = typeof(DecodedAutoPowerSave);
            addr_msb = (byte)autoPowerSave.DspAddrMsb;
            addr_lsb = (byte)autoPowerSave.DspAddrLsb;
        }
    }
}
