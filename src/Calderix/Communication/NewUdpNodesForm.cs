using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Calderix.Communication
{
    /// <summary>
    /// Asks for the gateway address, its port, an optional local port and a description. With
    /// OK one UdpComNodeInfo is added to the list handed in; Add adds the node and keeps the
    /// dialog open for the next one.
    /// </summary>
    public partial class NewUdpNodesForm : Form
    {
        private List<ComNodeInfo> createdNodesInfo;

        public NewUdpNodesForm(List<ComNodeInfo> createdNodesInfo)
        {
            this.createdNodesInfo = createdNodesInfo;
            InitializeComponent();
        }

        /// <summary>
        /// Creates the node from the fields; false (with a message) when the address is not an
        /// IPv4 address.
        /// </summary>
        private bool addNode()
        {
            IPAddress address;
            if (!IPAddress.TryParse(textBoxHost.Text.Trim(), out address) || address.AddressFamily != AddressFamily.InterNetwork)
            {
                MessageBox.Show("Please enter an IPv4 address.", "UDP node");
                return false;
            }
            UdpComNodeInfo info = new UdpComNodeInfo(address.ToString(), (int)numericPort.Value, (int)numericLocalPort.Value);
            info.Description = textBoxDescription.Text.Trim();
            createdNodesInfo.Add(info);
            listBoxNodes.Items.Add(info.Name);
            return true;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            if (addNode())
            {
                textBoxHost.Text = "";
                textBoxDescription.Text = "";
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // After Add the address field is empty: OK then only closes.
            if (listBoxNodes.Items.Count > 0 && textBoxHost.Text.Trim() == "")
            {
                DialogResult = DialogResult.OK;
                return;
            }
            if (addNode())
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}
