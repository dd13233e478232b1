using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetGenerator : DataPackage
    {
        /// <summary>
        /// Setzt den Generator eines Kanals (SetGenerator).
        /// </summary>
        /// <param name="generator">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetGenerator(Generator generator, int retry, int send_id)
            : base(generator.DeviceAddr, CommandId.SetGenerator, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)generator.DspAddrMsb;
            addr_lsb = (byte)generator.DspAddrLsb;
            data = new byte[5];
            Payload.PutWord(data, 0, generator.Freq);
            Payload.PutWord(data, 2, Payload.Tenth(generator.Level));
            data[4] = (byte)generator.Flags;
        }
    }
}
