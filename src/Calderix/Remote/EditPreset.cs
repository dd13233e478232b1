using System;
using System.Windows.Forms;

namespace Calderix.Remote
{
    /// <summary>
    /// Edits a preset recall: device and preset number. The command is changed only on OK.
    /// </summary>
    public partial class EditPreset : Form
    {
        private CmdPresetFunctionData function;

        public EditPreset(CmdFunctionData function)
        {
            this.function = (CmdPresetFunctionData)function;

            InitializeComponent();

            numericDevice.Value = Math.Min(this.function.DeviceAddr, (int)numericDevice.Maximum);
            // The constructor of the command does not clamp the number, so it may lie outside 1..100.
            numericPreset.Value = Math.Max(numericPreset.Minimum, Math.Min(numericPreset.Maximum, this.function.PresetNr));
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            function.SetDevice((int)numericDevice.Value);
            function.PresetNr = (int)numericPreset.Value;
        }
    }
}
