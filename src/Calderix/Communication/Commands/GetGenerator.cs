using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class GetGenerator : DataPackage
    {
        /// <summary>
        /// Fordert den Generator eines Kanals an (GetGenerator); die Antwort entschlüsselt DecodedGenerator.
        /// </summary>
        /// <param name="generator">der DataType mit Ziel Gerät und Adresse</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public GetGenerator(Generator generator, int retry, int send_id)
            : base(generator.DeviceAddr, CommandId.GetGenerator, retry, send_id)
        {
            decoder = typeof(DecodedGenerator);
            addr_msb = (byte)generator.DspAddrMsb;
            addr_lsb = (byte)generator.DspAddrLsb;
        }
    }
}
