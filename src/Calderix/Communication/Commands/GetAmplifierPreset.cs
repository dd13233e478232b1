using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetAmplifierPreset : DataPackage
    {
        /// <summary>
        /// Fordert ein gespeichertes Verstärker Preset an (GetAmplifierPreset); die Antwort entschlüsselt DecodedAmplifierPreset.
        /// </summary>
        /// <param name="amplifierPreset">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetAmplifierPreset(AmplifierPreset amplifierPreset, int retry, int send_id)
            : base(amplifierPreset.DeviceAddr, CommandId.GetAmplifierPreset, retry, send_id)
        {
            decoder = typeof(DecodedAmplifierPreset);
            addr_msb = (byte)amplifierPreset.DspAddrMsb;
            addr_lsb = (byte)amplifierPreset.DspAddrLsb;
        }
    }
}
