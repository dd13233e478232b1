using System.Windows.Forms;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// Grid of the advanced settings dialog, one row per device. The dialog sets it up and fills
    /// it; the settings cells draw their texts from the row's AdvancedSettingsData on every
    /// repaint.
    /// </summary>
    class AdvancedSettingsGrid : DataGridView
    {
        public AdvancedSettingsGrid()
        {
            // The dialog repaints the whole grid whenever a device reports new lock data, so it
            // is drawn off-screen to keep it from flickering.
            this.DoubleBuffered = true;
        }
    }
}
