using System;
using System.Windows.Forms;

namespace Calderix.Remote
{
    /// <summary>
    /// Edits a routing command: device, outputs, input, gain and whether the patch is set. The
    /// command is changed only on OK.
    /// </summary>
    public partial class EditRouting : Form
    {
        private CmdRoutingFunctionData function;

        public EditRouting(CmdFunctionData function)
        {
            this.function = (CmdRoutingFunctionData)function;

            InitializeComponent();

            numericDevice.Value = Math.Min(this.function.DeviceAddr, (int)numericDevice.Maximum);
            channelSelector.DecimalChannelAddressing = this.function.DecimalChannelAddressing;
            channelSelector.Channels = this.function.Channels;
            // Input 0 (THRU) can come only from a file; the Input setter takes 1 and up.
            numericInput.Value = Math.Max(numericInput.Minimum, Math.Min(numericInput.Maximum, this.function.Input));
            numericGain.Value = (decimal)this.function.Gain;
            checkBoxOn.Checked = this.function.On;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            function.SetDevice((int)numericDevice.Value);
            function.Channels = channelSelector.Channels;
            function.Input = (int)numericInput.Value;
            function.Gain = (double)numericGain.Value;
            function.On = checkBoxOn.Checked;
        }
    }
}
