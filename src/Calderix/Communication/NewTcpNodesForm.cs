using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Calderix.Communication
{
    /// <summary>
    /// Asks for the host name or address of a gateway, its TCP port and a description. With OK
    /// one TcpComNodeInfo is added to the list handed in.
    /// </summary>
    public partial class NewTcpNodesForm : Form
    {
        private List<ComNodeInfo> createdNodesInfo;

        public NewTcpNodesForm(List<ComNodeInfo> createdNodesInfo)
        {
            this.createdNodesInfo = createdNodesInfo;
            InitializeComponent();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            string host = textBoxHost.Text.Trim();
            if (host == "")
            {
                MessageBox.Show("Please enter a host.", "TCP node");
                return;
            }
            TcpComNodeInfo info = new TcpComNodeInfo(host, (int)numericPort.Value);
            info.Description = textBoxDescription.Text.Trim();
            createdNodesInfo.Add(info);
            DialogResult = DialogResult.OK;
        }
    }
}
