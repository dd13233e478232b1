using System.Drawing;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// Grid of preset names, one column per device or channel and one row per preset number. The
    /// cells hold the preset DataTypes themselves and show their text; a name still waiting for
    /// readback is shown gray. Double buffered, because the dialogs refresh it while names arrive.
    /// </summary>
    public class PresetGroupGrid : DataGridView
    {
        public PresetGroupGrid()
        {
            this.DoubleBuffered = true;
            this.CellFormatting += new DataGridViewCellFormattingEventHandler(presetGroupGrid_CellFormatting);
        }

        private void presetGroupGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataType preset = e.Value as DataType;
            if (preset != null)
            {
                e.Value = preset.ToString();
                e.FormattingApplied = true;
                if (preset.Readback)
                    e.CellStyle.ForeColor = SystemColors.GrayText;
            }
        }
    }
}
