using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetSpeakerPosition : DataPackage
    {
        /// <summary>
        /// Setzt die Position des Lautsprechers eines Kanals (SetSpeakerPosition).
        /// </summary>
        /// <param name="speakerPosition">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetSpeakerPosition(SpeakerPosition speakerPosition, int retry, int send_id)
            : base(speakerPosition.DeviceAddr, CommandId.SetSpeakerPosition, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)speakerPosition.DspAddrMsb;
            addr_lsb = (byte)speakerPosition.DspAddrLsb;
            data = new byte[6];
            Payload.PutWord(data, 0, speakerPosition.X);
            Payload.PutWord(data, 2, speakerPosition.Y);
            Payload.PutWord(data, 4, speakerPosition.Z);
        }
    }
}
