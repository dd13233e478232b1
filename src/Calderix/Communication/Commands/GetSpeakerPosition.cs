using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetSpeakerPosition : DataPackage
    {
        /// <summary>
        /// Fordert die Position des Lautsprechers eines Kanals an (GetSpeakerPosition); die Antwort entschlüsselt DecodedSpeakerPosition.
        /// </summary>
        /// <param name="speakerPosition">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetSpeakerPosition(SpeakerPosition speakerPosition, int retry, int send_id)
            : base(speakerPosition.DeviceAddr, CommandId.GetSpeakerPosition, retry, send_id)
        {
            decoder = typeof(DecodedSpeakerPosition);
            addr_msb = (byte)speakerPosition.DspAddrMsb;
            addr_lsb = (byte)speakerPosition.DspAddrLsb;
        }
    }
}
