using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetGeneratorSwitch : DataPackage
    {
        /// <summary>
        /// Setzt den Generator Schalter eines Kanals (SetGeneratorSwitch).
        /// </summary>
        /// <param name="generatorSwitch">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetGeneratorSwitch(GeneratorSwitch generatorSwitch, int retry, int send_id)
            : base(generatorSwitch.DeviceAddr, CommandId.SetGeneratorSwitch, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)generatorSwitch.DspAddrMsb;
            addr_lsb = (byte)generatorSwitch.DspAddrLsb;
            data = new byte[1];
            data[0] = Payload.Bool(generatorSwitch.On);
        }
    }
}
