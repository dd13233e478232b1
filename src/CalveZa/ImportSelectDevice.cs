using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Calderix.GUI;

namespace CalveZa
{
    /// <summary>
    /// Asks which model an imported device is when the import file does not tell. showlist and
    /// addrlist are in matching order; DeviceClass is the class of the chosen model after OK and 0
    /// when the dialog is cancelled.
    /// </summary>
    public partial class ImportSelectDevice : Form
    {
        private List<ushort> addrlist;
        private ushort deviceClass = 0;

        public ImportSelectDevice(int deviceAddr, List<string> showlist, List<ushort> addrlist, Dict dict)
        {
            this.addrlist = addrlist;

            InitializeComponent();

            labelDevice.Text = dict.Get(91) + " (" + dict.Get(93) + " " + deviceAddr + ")";
            buttonOk.Text = dict.Get(86);
            buttonCancel.Text = dict.Get(87);

            foreach (string s in showlist)
            {
                comboBoxDevice.Items.Add(s);
            }
            if (comboBoxDevice.Items.Count > 0)
                comboBoxDevice.SelectedIndex = 0;
            buttonOk.Enabled = comboBoxDevice.SelectedIndex >= 0;
        }

        public ushort DeviceClass
        {
            get { return deviceClass; }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            deviceClass = addrlist[comboBoxDevice.SelectedIndex];
        }
    }
}
