using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Setzt den Line Gain eines Focus Function Blocks.
    /// </summary>
    public class SetGainLine : DataPackage
    {
        /// <summary>
        /// Setzt den Line Gain eines Focus Function Blocks.
        /// </summary>
        /// <param name="dev_id">Ziel Gerät</param>
        /// <param name="channel">Kanal für Block Selection</param>
        /// <param name="index">Index für Block Selection</param>
        /// <param name="gain">Gain in dB; gesendet in 1/10 dB als word (big endian), -3.5 dB ergibt 0xFF 0xDD</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetGainLine(int dev_id, int channel, int index, double gain, int retry, int send_id)
            : base(dev_id, CommandId.SetGainLine, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)channel;
            addr_lsb = (byte)index;
            data = new byte[2];
            Payload.PutWord(data, 0, Payload.Tenth(gain));
        }

        /// <summary>
        /// Setzt den Line Gain eines Focus Function Blocks.
        /// </summary>
        public SetGainLine(int dev_id, int channel, int index, double gain, int retry)
            : this(dev_id, channel, index, gain, retry, 0)
        {
        }

        /// <summary>
        /// Setzt den Line Gain eines Focus Function Blocks an der DSP Adresse des DataTypes.
        /// </summary>
        /// <param name="focusGainLine">FocusGainLine definitions DataType</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetGainLine(FocusGainLine focusGainLine, int retry, int send_id)
            : this(focusGainLine.DeviceAddr, focusGainLine.DspAddrMsb, focusGainLine.DspAddrLsb, focusGainLine.Gain, retry, send_id)
        {
        }
    }
}
