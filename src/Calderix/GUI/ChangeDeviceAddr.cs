using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Calderix.Remote;

namespace Calderix.GUI
{
    /// <summary>
    /// Picks a new Calderix-Net id. For a device the caller offers the free ids and the current
    /// one, and reads NewDeviceAddr after OK. For remote switch commands every id 0 to 254 is
    /// offered, and OK sets the chosen id on all given commands.
    /// </summary>
    public partial class ChangeDeviceAddr : Form
    {
        private List<CmdFunctionData> functions;

        public ChangeDeviceAddr(List<int> availableDeviceAddr, int currentDeviceAddr, Dict dict)
        {
            InitializeComponent();

            // The menu text that opens the dialog, without its trailing dots.
            this.Text = dict.Get(129).TrimEnd('.');
            labelId.Text = dict.Get(93);
            buttonOk.Text = dict.Get(86);
            buttonCancel.Text = dict.Get(87);

            fillList(availableDeviceAddr, currentDeviceAddr);
        }

        public ChangeDeviceAddr(List<CmdFunctionData> functions)
        {
            this.functions = functions;

            InitializeComponent();

            List<int> addrs = new List<int>();
            for (int i = 0; i < 255; i++)
            {
                addrs.Add(i);
            }
            int current = 0;
            if (functions.Count > 0)
                current = functions[0].DeviceAddr;

            fillList(addrs, current);
        }

        /// <summary>
        /// The current id is preselected when it is in the list, otherwise the first one.
        /// </summary>
        private void fillList(List<int> addrs, int current)
        {
            foreach (int a in addrs)
            {
                comboBoxId.Items.Add(a);
            }
            if (comboBoxId.Items.Contains(current))
                comboBoxId.SelectedItem = current;
            else if (comboBoxId.Items.Count > 0)
                comboBoxId.SelectedIndex = 0;

            buttonOk.Enabled = comboBoxId.SelectedItem != null;
        }

        public int NewDeviceAddr
        {
            get { return (int)comboBoxId.SelectedItem; }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (functions != null)
            {
                foreach (CmdFunctionData function in functions)
                {
                    function.SetDevice(NewDeviceAddr);
                }
            }
        }
    }
}
