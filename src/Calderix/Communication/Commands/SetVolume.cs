using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    public class SetVolume : DataPackage
    {
        /// <summary>
        /// Setzt Volume und Flags eines Kanals (Volume).
        /// </summary>
        /// <param name="volume">der DataType mit Ziel Gerät, Adresse und Werten</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetVolume(Volume volume, int retry, int send_id)
            : base(volume.DeviceAddr, CommandId.Volume, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)volume.DspAddrMsb;
            addr_lsb = (byte)volume.DspAddrLsb;
            data = new byte[4];
            Payload.PutWord(data, 0, Payload.Tenth(volume.Gain));
            // Significance 0x01: the word is a value (CmdVolumeFunctionData).
            data[2] = 0x01;
            data[3] = (byte)volume.Flags;
        }
    }
}
