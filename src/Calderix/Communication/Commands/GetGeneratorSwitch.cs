using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetGeneratorSwitch : DataPackage
    {
        /// <summary>
        /// Fordert den Generator Schalter eines Kanals an (GetGeneratorSwitch); die Antwort entschlüsselt DecodedGeneratorSwitch.
        /// </summary>
        /// <param name="generatorSwitch">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetGeneratorSwitch(GeneratorSwitch generatorSwitch, int retry, int send_id)
            : base(generatorSwitch.DeviceAddr, CommandId.GetGeneratorSwitch, retry, send_id)
        {
            decoder = typeof(DecodedGeneratorSwitch);
            addr_msb = (byte)generatorSwitch.DspAddrMsb;
            addr_lsb = (byte)generatorSwitch.DspAddrLsb;
        }
    }
}
