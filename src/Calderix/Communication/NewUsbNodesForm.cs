using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Calderix.Communication
{
    /// <summary>
    /// Lists the attached FTDI adapters that have no node yet (serial and description). With OK
    /// the ticked ones are marked Selected.
    /// </summary>
    public partial class NewUsbNodesForm : Form
    {
        private List<FtdiAdapterInfo> adapters;

        public NewUsbNodesForm(List<FtdiAdapterInfo> adapters)
        {
            this.adapters = adapters;
            InitializeComponent();
            foreach (FtdiAdapterInfo adapter in adapters)
            {
                if (!adapter.Active)
                {
                    checkedListBoxAdapters.Items.Add(adapter);
                }
            }
            labelNone.Visible = checkedListBoxAdapters.Items.Count == 0;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            foreach (object item in checkedListBoxAdapters.CheckedItems)
            {
                ((FtdiAdapterInfo)item).Selected = true;
            }
        }
    }
}
