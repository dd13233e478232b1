using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetCurrentAmplifierPreset : DataPackage
    {
        /// <summary>
        /// Setzt das Verstärker Preset eines Kanals (SetCurrentAmplifierPreset).
        /// </summary>
        /// <param name="currentAmplifierPreset">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetCurrentAmplifierPreset(CurrentAmplifierPreset currentAmplifierPreset, int retry, int send_id)
            : base(currentAmplifierPreset.DeviceAddr, CommandId.SetCurrentAmplifierPreset, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)currentAmplifierPreset.DspAddrMsb;
            addr_lsb = (byte)currentAmplifierPreset.DspAddrLsb;
            data = new byte[22];
            data[0] = (byte)currentAmplifierPreset.Nr;
            Payload.PutWord(data, 1, Payload.Tenth(currentAmplifierPreset.Gain));
            Payload.PutWord(data, 3, currentAmplifierPreset.PwrPeak);
            Payload.PutText(data, 5, CurrentAmplifierPreset.MaxLength, currentAmplifierPreset.Name);
        }
    }
}
