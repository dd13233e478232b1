/*
 * Column of the advanced settings grid whose cells show each row's auto power save time, or "-".
 */
using System.Windows.Forms;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// Custom column type
    /// </summary>
    class AdvancedSettingsGridViewAutoPowerSaveColumn : DataGridViewTextBoxColumn
    {
        public AdvancedSettingsGridViewAutoPowerSaveColumn()
        {
            // New cells of this column copy this template, so they format the row's
            // AdvancedSettingsData instead of showing raw text.
            this.CellTemplate = new AdvancedSettingsGridViewAutoPowerSaveCell();
        }
    }
}
