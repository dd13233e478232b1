using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Calderix.Communication.Types;
using Calderix.GUI;

namespace CalveZa
{
    /// <summary>
    /// Shows the network settings of an IP device (its IP configuration and MAC address). They
    /// are read back from the device when the dialog is fed and the list follows the answers.
    /// </summary>
    public partial class IpSettingsDialog : Form
    {
        private List<DataType> config = new List<DataType>();
        private bool updateList = false;

        public IpSettingsDialog(Dict dict)
        {
            InitializeComponent();

            // The menu text that opens the dialog, without its trailing dots.
            this.Text = dict.Get(110).TrimEnd('.');
            buttonClose.Text = dict.Get(150);
        }

        /// <summary>
        /// Takes the IpConfig and MacAddr entries out of a device's data and starts their
        /// readback; other data is ignored.
        /// </summary>
        public void FeedConfig(List<DataType> data)
        {
            foreach (DataType d in data)
            {
                if (d is IpConfig || d is MacAddr)
                {
                    config.Add(d);
                    d.NewData += new EventHandler(config_NewData);
                    d.StartReadback();
                }
            }
            fillList();
        }

        private void fillList()
        {
            listViewConfig.Items.Clear();
            foreach (DataType d in config)
            {
                listViewConfig.Items.Add(new ListViewItem(new string[] { d.GetDescription(), d.ToString() }));
            }
        }

        private void config_NewData(object sender, EventArgs e)
        {
            // May come from the communication thread; the timer redraws on the UI thread.
            updateList = true;
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            if (updateList)
            {
                updateList = false;
                fillList();
            }
        }

        private void IpSettingsDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            foreach (DataType d in config)
            {
                d.NewData -= new EventHandler(config_NewData);
            }
        }
    }
}
