using System;
using System.Windows.Forms;

namespace Calderix.Remote
{
    /// <summary>
    /// Edits a mute command: device, channels and whether it mutes. The command is changed only on
    /// OK.
    /// </summary>
    public partial class EditMute : Form
    {
        private CmdMuteFunctionData function;

        public EditMute(CmdFunctionData function)
        {
            this.function = (CmdMuteFunctionData)function;

            InitializeComponent();

            numericDevice.Value = Math.Min(this.function.DeviceAddr, (int)numericDevice.Maximum);
            channelSelector.DecimalChannelAddressing = this.function.DecimalChannelAddressing;
            channelSelector.Channels = this.function.Channels;
            checkBoxOn.Checked = this.function.On;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            function.SetDevice((int)numericDevice.Value);
            function.Channels = channelSelector.Channels;
            function.On = checkBoxOn.Checked;
        }
    }
}
