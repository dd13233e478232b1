using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Calderix.GUI
{
    /// <summary>
    /// Adds devices that are not on the network. The device types are fed by the caller and shown
    /// by series; the ids offered are the free ones. Each Add raises the Add event with the chosen
    /// type and id, and that id is then no longer offered, so several devices can be added before
    /// the dialog is closed.
    /// </summary>
    public partial class AddOfflineDevice : Form
    {
        public delegate void AddOfflineDeviceEventHandler(object sender, AddOfflineDeviceEventArgs e);

        public event AddOfflineDeviceEventHandler Add;

        private Dictionary<string, TreeNode> seriesNodes = new Dictionary<string, TreeNode>();

        public AddOfflineDevice(List<int> freeDeviceAddr, Dict dict)
        {
            InitializeComponent();

            // The menu text that opens the dialog, without its trailing dots.
            this.Text = dict.Get(16).TrimEnd('.');
            labelId.Text = dict.Get(93);
            buttonAdd.Text = dict.Get(16).TrimEnd('.');
            buttonClose.Text = dict.Get(150);

            foreach (int a in freeDeviceAddr)
            {
                comboBoxId.Items.Add(a);
            }
            if (comboBoxId.Items.Count > 0)
                comboBoxId.SelectedIndex = 0;

            updateButton();
        }

        /// <summary>
        /// Lists one device type under its series.
        /// </summary>
        public void FeedDevice(string series, int hexCode, string name)
        {
            TreeNode seriesNode;
            if (!seriesNodes.TryGetValue(series, out seriesNode))
            {
                seriesNode = new TreeNode(series);
                seriesNodes.Add(series, seriesNode);
                treeViewDevices.Nodes.Add(seriesNode);
            }
            TreeNode deviceNode = new TreeNode(name);
            deviceNode.Tag = hexCode;
            seriesNode.Nodes.Add(deviceNode);
        }

        private void updateButton()
        {
            buttonAdd.Enabled = treeViewDevices.SelectedNode != null && treeViewDevices.SelectedNode.Tag is int
                && comboBoxId.SelectedItem != null;
        }

        private void addSelectedDevice()
        {
            if (!buttonAdd.Enabled)
                return;

            int deviceAddr = (int)comboBoxId.SelectedItem;
            ushort deviceClass = (ushort)(int)treeViewDevices.SelectedNode.Tag;

            // The id is taken before the event, so it is not offered again; the next free one is
            // selected.
            int index = comboBoxId.SelectedIndex;
            comboBoxId.Items.RemoveAt(index);
            if (comboBoxId.Items.Count > 0)
                comboBoxId.SelectedIndex = Math.Min(index, comboBoxId.Items.Count - 1);
            updateButton();

            if (Add != null)
                Add(this, new AddOfflineDeviceEventArgs(deviceAddr, deviceClass));
        }

        private void AddOfflineDevice_Load(object sender, EventArgs e)
        {
            treeViewDevices.Sort();
            treeViewDevices.ExpandAll();
        }

        private void treeViewDevices_AfterSelect(object sender, TreeViewEventArgs e)
        {
            updateButton();
        }

        private void treeViewDevices_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Tag is int)
                addSelectedDevice();
        }

        private void comboBoxId_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateButton();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            addSelectedDevice();
        }

        /// <summary>
        /// The type (device class with hardware revision) and the id of a device to add.
        /// </summary>
        public class AddOfflineDeviceEventArgs : EventArgs
        {
            private int deviceAddr;
            private ushort deviceClass;

            public AddOfflineDeviceEventArgs(int deviceAddr, ushort deviceClass)
            {
                this.deviceAddr = deviceAddr;
                this.deviceClass = deviceClass;
            }

            public int DeviceAddr
            {
                get { return deviceAddr; }
            }

            public ushort DeviceClass
            {
                get { return deviceClass; }
            }
        }
    }
}
