using System;
using System.Windows.Forms;
using Calderix.GUI;

namespace CalveZa
{
    /// <summary>
    /// Asks for one gain value in dB within the bounds the caller gives, in steps of 0.1 dB. It
    /// starts at 0 dB, or at the nearer bound when 0 is outside them.
    /// </summary>
    public partial class EnterGainValue : Form
    {
        public EnterGainValue(Dict dict, double min, double max)
        {
            InitializeComponent();

            this.Text = dict.Get(266);
            buttonOk.Text = dict.Get(86);
            buttonCancel.Text = dict.Get(87);

            numericGain.Minimum = (decimal)min;
            numericGain.Maximum = (decimal)max;
            numericGain.Value = (decimal)Math.Min(Math.Max(0.0, min), max);
            labelRange.Text = String.Format("{0:0.0} ... {1:0.0} dB", min, max);
        }

        public double Value
        {
            get { return (double)numericGain.Value; }
        }

        private void EnterGainValue_Shown(object sender, EventArgs e)
        {
            numericGain.Select(0, numericGain.Text.Length);
        }
    }
}
