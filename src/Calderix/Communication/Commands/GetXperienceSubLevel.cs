using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetXperienceSubLevel : DataPackage
    {
        /// <summary>
        /// Fordert den Sub Level an (GetXperienceSubLevel); die Antwort entschlüsselt DecodedXperienceSubLevel.
        /// </summary>
        /// <param name="xperienceSubLevel">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetXperienceSubLevel(XperienceSubLevel xperienceSubLevel, int retry, int send_id)
            : base(xperienceSubLevel.DeviceAddr, CommandId.GetXperienceSubLevel, retry, send_id)
        {
            decoder = typeof(DecodedXperienceSubLevel);
            addr_msb = (byte)xperienceSubLevel.DspAddrMsb;
            addr_lsb = (byte)xperienceSubLevel.DspAddrLsb;
        }
    }
}
