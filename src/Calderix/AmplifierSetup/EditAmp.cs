using System;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.AmplifierSetup
{
    /// <summary>
    /// Edits name, peak power and gain of one amplifier preset. The preset is changed only on OK;
    /// the caller then marks it changed and sends it to the device.
    /// </summary>
    public partial class EditAmp : Form
    {
        private AmplifierPreset ampPreset;

        public EditAmp(AmplifierPreset ampPreset)
        {
            this.ampPreset = ampPreset;

            InitializeComponent();

            textBoxName.MaxLength = AmplifierPreset.MaxLength;
            textBoxName.Text = ampPreset.Name;
            textBoxName_TextChanged(this, EventArgs.Empty);
            // Presets without valid data hold values outside the boxes' ranges; they start at the
            // nearest limit.
            numericPwrPeak.Value = Math.Max(numericPwrPeak.Minimum, Math.Min(numericPwrPeak.Maximum, ampPreset.PwrPeak));
            numericGain.Value = Math.Max(numericGain.Minimum, Math.Min(numericGain.Maximum, (decimal)ampPreset.Gain));
        }

        /// <summary>
        /// As for a preset loaded from an .amp file, the name must not be empty (power and gain are
        /// kept above zero by their boxes).
        /// </summary>
        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            buttonOk.Enabled = textBoxName.Text != "";
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            ampPreset.Name = textBoxName.Text;
            ampPreset.PwrPeak = (int)numericPwrPeak.Value;
            ampPreset.Gain = (double)numericGain.Value;
        }
    }
}
