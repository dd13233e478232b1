using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetSpeakerPresetName : DataPackage
    {
        /// <summary>
        /// Fordert einen Eintrag der Lautsprecher Preset Liste an (GetSpeakerPresetName); die Antwort entschlüsselt DecodedSpeakerPresetName.
        /// </summary>
        /// <param name="speakerPresetName">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetSpeakerPresetName(SpeakerPresetName speakerPresetName, int retry, int send_id)
            : base(speakerPresetName.DeviceAddr, CommandId.GetSpeakerPresetName, retry, send_id)
        {
            decoder = typeof(DecodedSpeakerPresetName);
            addr_msb = (byte)speakerPresetName.DspAddrMsb;
            addr_lsb = (byte)speakerPresetName.DspAddrLsb;
        }
    }
}
