using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetPresetName : DataPackage
    {
        /// <summary>
        /// Fordert den Namen eines gespeicherten Presets an (GetPresetName); die Antwort entschlüsselt DecodedPresetName.
        /// </summary>
        /// <param name="presetName">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetPresetName(PresetName presetName, int retry, int send_id)
            : base(presetName.DeviceAddr, CommandId.GetPresetName, retry, send_id)
        {
            decoder = typeof(DecodedPresetName);
            addr_msb = (byte)presetName.DspAddrMsb;
            addr_lsb = (byte)presetName.DspAddrLsb;
        }
    }
}
