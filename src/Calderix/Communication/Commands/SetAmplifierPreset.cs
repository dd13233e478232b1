using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetAmplifierPreset : DataPackage
    {
        /// <summary>
        /// Setzt ein gespeichertes Verstärker Preset (SetAmplifierPreset).
        /// </summary>
        /// <param name="amplifierPreset">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetAmplifierPreset(AmplifierPreset amplifierPreset, int retry, int send_id)
            : base(amplifierPreset.DeviceAddr, CommandId.SetAmplifierPreset, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)amplifierPreset.DspAddrMsb;
            addr_lsb = (byte)amplifierPreset.DspAddrLsb;
            data = new byte[20];
            Payload.PutWord(data, 0, Payload.Tenth(amplifierPreset.Gain));
            Payload.PutWord(data, 2, amplifierPreset.PwrPeak);
            Payload.PutText(data, 4, AmplifierPreset.MaxLength, amplifierPreset.Name);
        }
    }
}
