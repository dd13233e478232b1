using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetCurrentAmplifierPreset : DataPackage
    {
        /// <summary>
        /// Fordert das Verstärker Preset eines Kanals an (GetCurrentAmplifierPreset); die Antwort entschlüsselt DecodedCurrentAmplifierPreset.
        /// </summary>
        /// <param name="currentAmplifierPreset">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetCurrentAmplifierPreset(CurrentAmplifierPreset currentAmplifierPreset, int retry, int send_id)
            : base(currentAmplifierPreset.DeviceAddr, CommandId.GetCurrentAmplifierPreset, retry, send_id)
        {
            decoder = typeof(DecodedCurrentAmplifierPreset);
            addr_msb = (byte)currentAmplifierPreset.DspAddrMsb;
            addr_lsb = (byte)currentAmplifierPreset.DspAddrLsb;
        }
    }
}
