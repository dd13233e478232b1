/*
 * Defines four DataGridView text-box column types whose only job is to install a matching custom
 * cell as the column's CellTemplate. Cells the grid adds for each column are then built from that
 * cell type.
 */
using System.Windows.Forms;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// Custom column type
    /// </summary>
    class AdvancedSettingsGridViewPasswordColumn : DataGridViewTextBoxColumn
    {
        public AdvancedSettingsGridViewPasswordColumn()
        {
            // The grid clones CellTemplate for each new row, so setting it here gives every row
            // this cell type instead of a plain text-box cell.
            this.CellTemplate = new AdvancedSettingsGridViewPasswordCell();
        }
    }

    /// <summary>
    /// Custom column type
    /// </summary>
    class AdvancedSettingsGridViewPilotToneColumn : DataGridViewTextBoxColumn
    {
        public AdvancedSettingsGridViewPilotToneColumn()
        {
            // Same pattern as above; only the cell type differs.
            this.CellTemplate = new AdvancedSettingsGridViewPilotToneCell();
        }
    }

    /// <summary>
    /// Custom column type
    /// </summary>
    class AdvancedSettingsGridViewSwitch1Column : DataGridViewTextBoxColumn
    {
        public AdvancedSettingsGridViewSwitch1Column()
        {
            this.CellTemplate = new AdvancedSettingsGridViewSwitch1Cell();
        }
    }

    /// <summary>
    /// Custom column type
    /// </summary>
    class AdvancedSettingsGridViewSwitch2Column : DataGridViewTextBoxColumn
    {
        public AdvancedSettingsGridViewSwitch2Column()
        {
            this.CellTemplate = new AdvancedSettingsGridViewSwitch2Cell();
        }
    }
}
