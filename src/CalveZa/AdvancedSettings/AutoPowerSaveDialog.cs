using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// Picks the auto power save time for the selected devices; GetTime gives it after OK.
    /// </summary>
    public partial class AutoPowerSaveDialog : Form
    {
        private List<int> times = new List<int>(AutoPowerSaveTime.Times);

        /// <param name="currentValue">Time of the selected devices, or -1 when they differ.</param>
        public AutoPowerSaveDialog(int currentValue)
        {
            InitializeComponent();

            // A time the devices hold outside the offered ones is offered as well.
            if (currentValue >= 0 && !times.Contains(currentValue))
            {
                times.Add(currentValue);
                times.Sort();
            }
            foreach (int time in times)
            {
                comboBoxTime.Items.Add(AutoPowerSaveTime.GetTimeString(time));
            }
            // With -1 nothing is selected, and OK stays disabled until a time is picked.
            comboBoxTime.SelectedIndex = times.IndexOf(currentValue);
        }

        public int GetTime()
        {
            return times[comboBoxTime.SelectedIndex];
        }

        private void comboBoxTime_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonOk.Enabled = comboBoxTime.SelectedIndex >= 0;
        }
    }
}
