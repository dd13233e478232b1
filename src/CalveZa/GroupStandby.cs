/*
 * Each constructed device gets a grid row whose Tag holds it, and the form subscribes to its
 * standby NewData event. Ticking a box is committed at once, and CellValueChanged writes the new
 * state to the device. NewData only raises the updateGrid flag. The designer's 200 ms timer then
 * copies the device states back into the boxes on the UI thread. Closing the form removes the
 * NewData subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Calderix.Communication.Types;
using Calderix.GUI;

namespace CalveZa
{
    /// <summary>
    /// Switches the standby of several devices: one row per device with a standby check box that
    /// acts at once. The boxes follow the devices' standby data while the dialog is open.
    /// </summary>
    public partial class GroupStandby : Form
    {
        /// <summary>
        /// Kept so FormClosed can unsubscribe from the same Standby objects it subscribed to.
        /// </summary>
        private List<GroupStandbyDevice> devices;
        /// <summary>
        /// Set by standby_NewData and cleared by updateTimer_Tick; it is the only state passed from
        /// the event source to the UI thread.
        /// </summary>
        private bool updateGrid = false;

        public GroupStandby(List<GroupStandbyDevice> devices, Dict dict)
        {
            this.devices = devices;

            InitializeComponent();

            this.Text = dict.Get(269);
            columnId.HeaderText = dict.Get(73);
            columnDevice.HeaderText = dict.Get(74);
            columnName.HeaderText = dict.Get(75);
            columnStandby.HeaderText = dict.Get(269);
            buttonClose.Text = dict.Get(150);

            foreach (GroupStandbyDevice d in devices)
            {
                // Values follow the column order Id, Device, Name, Standby; the Tag lets handlers
                // find the device from the row alone.
                int row = grid.Rows.Add(new object[] { d.DeviceAddr, d.DeviceName, d.Name, d.Standby.IsStandby });
                grid.Rows[row].Tag = d;
                d.Standby.NewData += new EventHandler(standby_NewData);
            }
        }

        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A check box counts as changed only once committed.
            if (grid.IsCurrentCellDirty)
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the header; only the standby column drives the device.
            if (e.RowIndex < 0 || e.ColumnIndex != columnStandby.Index)
                return;

            GroupStandbyDevice d = grid.Rows[e.RowIndex].Tag as GroupStandbyDevice;
            bool standby = (bool)grid[e.ColumnIndex, e.RowIndex].Value;
            // The comparison breaks the loop: when the timer copies a device state into a cell,
            // this handler fires again, finds the values equal and writes nothing back.
            if (d != null && d.Standby.IsStandby != standby)
                d.Standby.IsStandby = standby;
        }

        private void standby_NewData(object sender, EventArgs e)
        {
            // May come from the communication thread; the timer updates the grid.
            updateGrid = true;
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            // While the user's edit is uncommitted the flag stays set, so the refresh is retried
            // on the next tick instead of overwriting the edit.
            if (updateGrid && !grid.IsCurrentCellDirty)
            {
                updateGrid = false;
                foreach (DataGridViewRow row in grid.Rows)
                {
                    GroupStandbyDevice d = row.Tag as GroupStandbyDevice;
                    if (d != null && (bool)row.Cells[columnStandby.Index].Value != d.Standby.IsStandby)
                        row.Cells[columnStandby.Index].Value = d.Standby.IsStandby;
                }
            }
        }

        private void GroupStandby_FormClosed(object sender, FormClosedEventArgs e)
        {
            foreach (GroupStandbyDevice d in devices)
            {
                // A new delegate for the same instance and method compares equal, so this removes
                // the handler added in the constructor.
                d.Standby.NewData -= new EventHandler(standby_NewData);
            }
        }

        /// <summary>
        /// A device with its standby data.
        /// </summary>
        public class GroupStandbyDevice
        {
            private int deviceAddr;
            private string deviceName;
            private string name;
            private Standby standby;

            public GroupStandbyDevice(int deviceAddr, string deviceName, string name, Standby standby)
            {
                this.deviceAddr = deviceAddr;
                this.deviceName = deviceName;
                this.name = name;
                this.standby = standby;
            }

            public int DeviceAddr
            {
                get { return deviceAddr; }
            }

            public string DeviceName
            {
                get { return deviceName; }
            }

            public string Name
            {
                get { return name; }
            }

            public Standby Standby
            {
                get { return standby; }
            }
        }
    }
}
