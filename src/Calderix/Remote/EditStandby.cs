using System;
using System.Windows.Forms;

namespace Calderix.Remote
{
    /// <summary>
    /// Edits a standby command: device and whether it powers the device off (standby) or on. The
    /// command is changed only on OK.
    /// </summary>
    public partial class EditStandby : Form
    {
        private CmdStandbyFunctionData function;

        public EditStandby(CmdFunctionData function)
        {
            this.function = (CmdStandbyFunctionData)function;

            InitializeComponent();

            numericDevice.Value = Math.Min(this.function.DeviceAddr, (int)numericDevice.Maximum);
            radioPowerOff.Checked = this.function.Standby;
            radioPowerOn.Checked = !this.function.Standby;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            function.SetDevice((int)numericDevice.Value);
            function.Standby = radioPowerOff.Checked;
        }
    }
}
