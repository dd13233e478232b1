using System;
using System.Windows.Forms;

namespace Calderix.Remote
{
    /// <summary>
    /// Picks the channels of a mute, volume or routing command: eight boxes whose bits form the
    /// channel mask (Ch1 = bit 0, as getChannelString reads it), or, for devices with decimal
    /// channel addressing, the channel value itself.
    /// </summary>
    public partial class ChannelSelector : UserControl
    {
        private bool decimalChannelAddressing;

        public ChannelSelector()
        {
            InitializeComponent();

            for (int i = 1; i <= 8; i++)
            {
                checkedListChannels.Items.Add("Ch" + i);
            }
        }

        /// <summary>
        /// Shows the value box instead of the channel boxes; set it before Channels.
        /// </summary>
        public bool DecimalChannelAddressing
        {
            get { return decimalChannelAddressing; }
            set
            {
                decimalChannelAddressing = value;
                checkedListChannels.Visible = !value;
                labelChannelValue.Visible = value;
                numericChannelValue.Visible = value;
            }
        }

        /// <summary>
        /// The channel byte of the command (its address MSB).
        /// </summary>
        public int Channels
        {
            get
            {
                if (decimalChannelAddressing)
                {
                    return (int)numericChannelValue.Value;
                }
                int channels = 0;
                foreach (int index in checkedListChannels.CheckedIndices)
                {
                    channels |= 1 << index;
                }
                return channels;
            }
            set
            {
                numericChannelValue.Value = Math.Max(0, Math.Min(255, value));
                for (int i = 0; i < checkedListChannels.Items.Count; i++)
                {
                    checkedListChannels.SetItemChecked(i, (value & (1 << i)) != 0);
                }
            }
        }
    }
}
