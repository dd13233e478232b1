using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetVolume : DataPackage
    {
        /// <summary>
        /// Fordert Volume und Flags eines Kanals an (GetVolume); die Antwort entschlüsselt DecodedVolume.
        /// </summary>
        /// <param name="volume">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetVolume(Volume volume, int retry, int send_id)
            : base(volume.DeviceAddr, CommandId.GetVolume, retry, send_id)
        {
            decoder = typeof(DecodedVolume);
            addr_msb = (byte)volume.DspAddrMsb;
            addr_lsb = (byte)volume.DspAddrLsb;
        }
    }
}
