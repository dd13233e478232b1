using System;
using System.Windows.Forms;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// Sets whether the selected devices report an error on a pilot tone fault (a speaker line
    /// fault); PilotToneError gives it after OK.
    /// </summary>
    public partial class PilotToneDialog : Form
    {
        /// <param name="currentValue">Setting of the selected devices, Indeterminate when they
        /// differ.</param>
        public PilotToneDialog(CheckState currentValue)
        {
            InitializeComponent();

            // Clicking leaves the mixed state for good, since the box is not three-state; OK waits
            // for that.
            checkBoxPilotToneError.CheckState = currentValue;
            checkBoxPilotToneError_CheckStateChanged(this, EventArgs.Empty);
        }

        public bool PilotToneError
        {
            get { return checkBoxPilotToneError.CheckState == CheckState.Checked; }
        }

        private void checkBoxPilotToneError_CheckStateChanged(object sender, EventArgs e)
        {
            buttonOk.Enabled = checkBoxPilotToneError.CheckState != CheckState.Indeterminate;
        }
    }
}
