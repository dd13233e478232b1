/*
 * Lists the given devices in a grid and keeps each row's light check box and its device's display
 * light in step both ways. The constructor stores each device in its row's Tag and subscribes to
 * the light's NewData. NewData only sets the shared updateGrid flag; a 200 ms timer then copies
 * the On values into the boxes. Box edits are committed at once and written to the device.
 * FormClosed removes the subscriptions from the same list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Calderix.Communication.Types;
using Calderix.GUI;

namespace CalveZa
{
    /// <summary>
    /// Finds devices by their display: Sign makes the displays of the selected rows give their
    /// sign, and the light check box of each row switches its display light at once. The boxes
    /// follow the devices' display data while the dialog is open.
    /// </summary>
    public partial class GroupSign : Form
    {
        /// <summary>
        /// Kept so FormClosed can unsubscribe from exactly the lights the constructor subscribed
        /// to.
        /// </summary>
        private List<GroupSignDevice> devices;
        /// <summary>
        /// Set by NewData and cleared by the timer tick.
        /// </summary>
        private bool updateGrid = false;

        public GroupSign(List<GroupSignDevice> devices, Dict dict)
        {
            this.devices = devices;

            InitializeComponent();

            this.Text = dict.Get(175);
            columnId.HeaderText = dict.Get(73);
            columnDevice.HeaderText = dict.Get(74);
            columnName.HeaderText = dict.Get(75);
            columnLight.HeaderText = dict.Get(272);
            buttonSign.Text = dict.Get(175);
            buttonClose.Text = dict.Get(150);

            foreach (GroupSignDevice d in devices)
            {
                // Values follow the column order Id, Device, Name, Light, so the box starts at the
                // light's current state.
                int row = grid.Rows.Add(new object[] { d.DeviceAddr, d.DeviceName, d.Name, d.DisplayLight.On });
                grid.Rows[row].Tag = d;
                // Without the matching removal in FormClosed, the light would keep calling into
                // this closed form.
                d.DisplayLight.NewData += new EventHandler(displayLight_NewData);
            }
        }

        private void buttonSign_Click(object sender, EventArgs e)
        {
            // Rows whose Tag is not a GroupSignDevice are skipped.
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                GroupSignDevice d = row.Tag as GroupSignDevice;
                if (d != null)
                    d.DisplayLight.Sign = true;
            }
        }

        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            buttonSign.Enabled = grid.SelectedRows.Count > 0;
        }

        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A check box counts as changed only once committed.
            if (grid.IsCurrentCellDirty)
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells (row index -1) and columns other than the light column are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex != columnLight.Index)
                return;

            GroupSignDevice d = grid.Rows[e.RowIndex].Tag as GroupSignDevice;
            bool on = (bool)grid[e.ColumnIndex, e.RowIndex].Value;
            // The timer's own cell updates also raise this event; the comparison stops them from
            // being sent back to the device.
            if (d != null && d.DisplayLight.On != on)
                d.DisplayLight.On = on;
        }

        private void displayLight_NewData(object sender, EventArgs e)
        {
            // May come from the communication thread; the timer updates the grid.
            updateGrid = true;
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            // A pending box click is not overwritten: the flag stays set and the refresh is
            // retried on a later tick.
            if (updateGrid && !grid.IsCurrentCellDirty)
            {
                updateGrid = false;
                foreach (DataGridViewRow row in grid.Rows)
                {
                    GroupSignDevice d = row.Tag as GroupSignDevice;
                    // Only cells that differ are set, and each such set reaches
                    // grid_CellValueChanged with equal values, which then writes nothing.
                    if (d != null && (bool)row.Cells[columnLight.Index].Value != d.DisplayLight.On)
                        row.Cells[columnLight.Index].Value = d.DisplayLight.On;
                }
            }
        }

        private void GroupSign_FormClosed(object sender, FormClosedEventArgs e)
        {
            foreach (GroupSignDevice d in devices)
            {
                // A new delegate with the same target and method removes the subscription made in
                // the constructor.
                d.DisplayLight.NewData -= new EventHandler(displayLight_NewData);
            }
        }

        /// <summary>
        /// A device with its display data.
        /// </summary>
        public class GroupSignDevice
        {
            private int deviceAddr;
            private string deviceName;
            private string name;
            private DisplayLight displayLight;

            public GroupSignDevice(int deviceAddr, string deviceName, string name, DisplayLight displayLight)
            {
                this.deviceAddr = deviceAddr;
                this.deviceName = deviceName;
                this.name = name;
                this.displayLight = displayLight;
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

            public DisplayLight DisplayLight
            {
                get { return displayLight; }
            }
        }
    }
}
