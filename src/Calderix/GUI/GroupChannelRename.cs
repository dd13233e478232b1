using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// Renames several channels at once: one row per channel with its device and the editable
    /// channel name. OK writes the changed names to the channels' ChannelName data, which sends
    /// them to the devices.
    /// </summary>
    public partial class GroupChannelRename : Form
    {
        private const int maxNameLength = 16;

        private List<GroupChannelRenameChannel> renameChannels;

        public GroupChannelRename(List<GroupChannelRenameChannel> renameChannels, Dict dict)
        {
            this.renameChannels = renameChannels;

            InitializeComponent();

            // The menu text that opens the dialog, without its trailing dots.
            this.Text = dict.Get(253).TrimEnd('.');
            columnId.HeaderText = dict.Get(73);
            columnDevice.HeaderText = dict.Get(74);
            columnDeviceName.HeaderText = dict.Get(75);
            columnChannel.HeaderText = dict.Get(308);
            columnChannelName.HeaderText = dict.Get(310);
            columnChannelName.MaxInputLength = maxNameLength;
            buttonOk.Text = dict.Get(86);
            buttonCancel.Text = dict.Get(87);

            foreach (GroupChannelRenameChannel ch in renameChannels)
            {
                int row = grid.Rows.Add(new object[] { ch.DeviceAddr, ch.DeviceName, ch.Alias.Name, ch.ChannelName.Channel, ch.ChannelName.Name });
                grid.Rows[row].Tag = ch;
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            grid.EndEdit();
            foreach (DataGridViewRow row in grid.Rows)
            {
                GroupChannelRenameChannel ch = row.Tag as GroupChannelRenameChannel;
                string name = Convert.ToString(row.Cells[columnChannelName.Index].Value).Trim();
                if (ch != null && name != ch.ChannelName.Name)
                    ch.ChannelName.Name = name;
            }
        }

        /// <summary>
        /// One channel to rename, with the device it belongs to.
        /// </summary>
        public class GroupChannelRenameChannel
        {
            private int deviceAddr;
            private string deviceName;
            private DeviceAlias alias;
            private ChannelName channelName;

            public GroupChannelRenameChannel(int deviceAddr, string deviceName, DeviceAlias alias, ChannelName name)
            {
                this.deviceAddr = deviceAddr;
                this.deviceName = deviceName;
                this.alias = alias;
                this.channelName = name;
            }

            public int DeviceAddr
            {
                get { return deviceAddr; }
            }

            public string DeviceName
            {
                get { return deviceName; }
            }

            public DeviceAlias Alias
            {
                get { return alias; }
            }

            public ChannelName ChannelName
            {
                get { return channelName; }
            }
        }
    }
}
