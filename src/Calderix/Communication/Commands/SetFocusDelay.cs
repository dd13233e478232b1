using Calderix.Communication.Types;

namespace Calderix.Communication.Commands
{
    /// <summary>
    /// Setzt den Focus Delay eines Focus Function Blocks.
    /// </summary>
    public class SetFocusDelay : DataPackage
    {
        /// <summary>
        /// Setzt den Focus Delay eines Focus Function Blocks.
        /// </summary>
        /// <param name="dev_id">Ziel Gerät</param>
        /// <param name="channel">Kanal für Block Selection</param>
        /// <param name="index">Index für Block Selection</param>
        /// <param name="delay">Delay in ms; gesendet in 1/100 ms als word (big endian), begrenzt auf 0 bis 655.35 ms</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetFocusDelay(int dev_id, int channel, int index, double delay, int retry, int send_id)
            : base(dev_id, CommandId.SetFocusDelay, retry, send_id)
        {
            Priority = CalteZaPriority.High;
            addr_msb = (byte)channel;
            addr_lsb = (byte)index;
            int word = Payload.Hundredth(delay);
            if (word < 0)
            {
                word = 0;
            }
            if (word > ushort.MaxValue)
            {
                word = ushort.MaxValue;
            }
            data = new byte[2];
            Payload.PutWord(data, 0, word);
        }

        /// <summary>
        /// Setzt den Focus Delay eines Focus Function Blocks.
        /// </summary>
        public SetFocusDelay(int dev_id, int channel, int index, double delay, int retry)
            : this(dev_id, channel, index, delay, retry, 0)
        {
        }

        /// <summary>
        /// Setzt den Focus Delay eines Focus Function Blocks an der DSP Adresse des DataTypes.
        /// </summary>
        /// <param name="focusDelay">FocusDelay definitions DataType</param>
        /// <param name="retry">Sendversuche</param>
        /// <param name="send_id">Identifikation im Netzwerk</param>
        public SetFocusDelay(FocusDelay focusDelay, int retry, int send_id)
            : this(focusDelay.DeviceAddr, focusDelay.DspAddrMsb, focusDelay.DspAddrLsb, focusDelay.Delay, retry, send_id)
        {
        }
    }
}
