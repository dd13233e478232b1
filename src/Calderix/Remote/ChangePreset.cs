using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Calderix.Remote
{
    /// <summary>
    /// Sets one preset number on every preset recall among the selected commands; other commands
    /// are left as they are. The commands are changed only on OK.
    /// </summary>
    public partial class ChangePreset : Form
    {
        private List<CmdFunctionData> functions;

        public ChangePreset(List<CmdFunctionData> functions)
        {
            this.functions = functions;

            InitializeComponent();

            // The first preset recall of the selection gives the starting number.
            foreach (CmdFunctionData function in functions)
            {
                CmdPresetFunctionData preset = function as CmdPresetFunctionData;
                if (preset != null)
                {
                    numericPreset.Value = Math.Max(numericPreset.Minimum, Math.Min(numericPreset.Maximum, preset.PresetNr));
                    break;
                }
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            foreach (CmdFunctionData function in functions)
            {
                CmdPresetFunctionData preset = function as CmdPresetFunctionData;
                if (preset != null)
                {
                    preset.PresetNr = (int)numericPreset.Value;
                }
            }
        }
    }
}
