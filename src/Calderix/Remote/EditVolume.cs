using System;
using System.Windows.Forms;

namespace Calderix.Remote
{
    /// <summary>
    /// Edits a volume command: device, channels and gain. The command is changed only on OK.
    /// </summary>
    public partial class EditVolume : Form
    {
        private CmdVolumeFunctionData function;

        public EditVolume(CmdFunctionData function)
        {
            this.function = (CmdVolumeFunctionData)function;

            InitializeComponent();

            numericDevice.Value = Math.Min(this.function.DeviceAddr, (int)numericDevice.Maximum);
            channelSelector.DecimalChannelAddressing = this.function.DecimalChannelAddressing;
            channelSelector.Channels = this.function.Channels;
            // Gain is held in -12..+12 by the command itself, the same range as the box.
            numericGain.Value = (decimal)this.function.Gain;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            function.SetDevice((int)numericDevice.Value);
            function.Channels = channelSelector.Channels;
            function.Gain = (double)numericGain.Value;
        }
    }
}
