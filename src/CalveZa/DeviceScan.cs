/*
 * Scans a range of bus device addresses through the shared CalderixCom and lists every device that
 * answers in a grid of ComDeviceStatus rows, so the user can pick devices to pass on. The
 * constructor subscribes to com's NewDevice, DataReceived and Collision events, and Load builds
 * the grid before starting the first query. Found devices reach the grid through addDevice and
 * gridAddRows, which move the work onto the grid's UI thread. An address change is stored as a
 * pending entry keyed by send id until com_DataReceived matches the reply. On close with OK, the
 * selected devices are raised through this form's NewDevice event, and every device still left in
 * the grid is removed from com.
 */
using Calderix.Communication;
using Calderix.Communication.Commands;
using Calderix.FwUpdate;
using Calderix.GUI;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CalveZa
{
    public class DeviceScan : Form
    {
        /// <summary>
        /// Pending address change created by menuItemCalteZaId_Click and consumed by
        /// com_DataReceived: it keeps the old and new address, the device class with hardware, and
        /// the grid row to refresh once the device confirms.
        /// </summary>
        public class DeviceAddrChangeInformation
        {
            int oldDeviceAddr;
            int newDeviceAddr;
            int deviceClassWithHw;
            DataGridViewRow row;
            public DeviceAddrChangeInformation(int oldDeviceAddr, int newDeviceAddr, int deviceClassWithHw, DataGridViewRow row)
            {
                this.oldDeviceAddr = oldDeviceAddr;
                this.newDeviceAddr = newDeviceAddr;
                this.deviceClassWithHw = deviceClassWithHw;
                this.row = row;
            }

            public int OldDeviceAddr { get { return oldDeviceAddr; } }
            public int NewDeviceAddr { get { return newDeviceAddr; } }
            public int DeviceClassWithHw { get { return deviceClassWithHw; } }

            /// <summary>
            /// Every cell gets the same status object because each column renders its own field
            /// from that one object; a null row, left when no row was selected, means there is
            /// nothing to refresh.
            /// </summary>
            public void Update(ComDeviceStatus comDeviceStatus)
            {
                if(row != null)
                {
                    foreach(DataGridViewCell cell in row.Cells)
                    {
                        cell.Value = comDeviceStatus;
                    }
                }
            }
        }
        /// <summary>
        /// grid_MouseClick chooses between these two menus by the number of selected rows.
        /// </summary>
        ContextMenuStrip contextMenuSingleSelect = new ContextMenuStrip();
        ContextMenuStrip contextMenuMultiSelect = new ContextMenuStrip();
        /// <summary>
        /// Held while the menu handlers walk grid.SelectedRows to collect statuses.
        /// </summary>
        object lockObject = new object();
        /// <summary>
        /// Keyed by the send id from com.GetNextSendId; it is written on the UI thread and emptied
        /// in com_DataReceived, which can run off the UI thread, as its InvokeRequired check
        /// allows. TryRemove takes each entry at most once.
        /// </summary>
        ConcurrentDictionary<int, DeviceAddrChangeInformation> deviceAddrChangeList = new ConcurrentDictionary<int, DeviceAddrChangeInformation>();

        private Calderix.Communication.CalderixCom com;
        private Calderix.GUI.Dict dict;
        private DataGridView grid;
        /// <summary>
        /// Defaults only; getDeviceAddrRange overwrites both fields from the text boxes and clamps
        /// them, so the text boxes are the real source of the range.
        /// </summary>
        int fromDeviceAddr = 1;
        int toDeviceAddr = 32;
        /// <summary>
        /// The setters also write the text box, so that the next startQuery reads the new value
        /// back instead of the old text.
        /// </summary>
        public int FromDeviceAddr { get { return fromDeviceAddr; } set { fromDeviceAddr = value; textBoxFromDeviceAddr.Text = fromDeviceAddr.ToString(); } }
        public int ToDeviceAddr { get { return toDeviceAddr; } set { toDeviceAddr = value; textBoxToDeviceAddr.Text = toDeviceAddr.ToString(); } }
        /// <summary>
        /// Each cell holds the whole ComDeviceStatus; grid_SortCompare tells columns apart by
        /// comparing against these exact instances.
        /// </summary>
        DataGridViewTextBoxColumn cnId = new DeviceList.DataGridViewDeviceAddrColumn();
        DataGridViewTextBoxColumn cnDevice = new DeviceList.DataGridViewDeviceColumn();
        DataGridViewTextBoxColumn cnVersion = new DeviceList.DataGridViewVersionColumn();
        DataGridViewTextBoxColumn cnNode = new DeviceList.DataGridViewNodeColumn();
        /// <summary>
        /// When true, Load pauses about half a second once before it starts its own query.
        /// </summary>
        bool waitOnce = false;
        /// <summary>
        /// Win32 key-down message code checked in ProcessKeyPreview.
        /// </summary>
        const int WM_KEYDOWN = 0x0100;

        public DeviceScan(Calderix.Communication.CalderixCom com, Calderix.GUI.Dict dict, bool waitOnce)
        {
            this.waitOnce = waitOnce;
            this.dict = dict;
            this.com = com;
            // These handlers stay attached until DeviceScan_FormClosing detaches them; without
            // that, com would keep calling into a closed form.
            com.NewDevice += new NewDeviceEventHandler(com_NewDevice);
            com.DataReceived += new DataReceivedEventHandler(com_DataReceived);
            com.Collision += new CollisionEventHandler(com_Collision);

            InitializeComponent();
            Text = dict.Get(131);
            labelCollision.Text = "";
            labelFrom.Text = dict.Get(132);
            labelTo.Text = dict.Get(133);
            buttonOk.Text = dict.Get(86);
            buttonCancel.Text = dict.Get(87);
            buttonScan.Text = dict.Get(134);
            checkBoxAddAll.Text = dict.Get(301);
            // Lines the check box up with the left edge of the OK button.
            checkBoxAddAll.Left = buttonOk.Left;
        }

        void com_Collision(object sender, CollisionEventArgs e)
        {
            showCollisionInfo(e.DeviceAddr);
        }
        delegate void ShowCollisionInfoDelegate(int deviceAddr);
        /// <summary>
        /// When called off the UI thread, the method posts itself back through BeginInvoke and
        /// returns; the catch drops failures such as a form whose handle is already gone.
        /// </summary>
        void showCollisionInfo(int deviceAddr)
        {
            try
            {
                if (InvokeRequired)
                {
                    ShowCollisionInfoDelegate d = new ShowCollisionInfoDelegate(showCollisionInfo);
                    BeginInvoke(d, new object[] { deviceAddr });
                }
                else
                {
                    // The text from dict key 302 is used as a format string and filled with the
                    // colliding address.
                    labelCollision.Text = string.Format(dict.Get(302), deviceAddr);
                }
            }
            catch
            {
                // ignore; just to avoid any form of crash
            }
        }

        /// <summary>
        /// Reacts only to replies whose SendId matches a pending change. The entry is removed even
        /// when the sender's address does not match, so that reply ends the wait. Example: send id
        /// 17 stored for 5 to 9; a reply with SendId 17 from device 5 removes address 5 from com,
        /// adds an offline device at 9 with the stored class, and updates the row.
        /// </summary>
        void com_DataReceived(object sender, DataReceivedEventArgs e)
        {
            DeviceAddrChangeInformation change;
            if (deviceAddrChangeList.TryRemove(e.Data.SendId, out change))
            {
                // The reply must come from the old address for the change to count as done.
                if(e.Data.DeviceAddr == change.OldDeviceAddr)
                {
                    // The device is dropped under its old address and re-added offline under the
                    // new one, keeping the class taken before the change.
                    com.Remove(e.Data.DeviceAddr);
                    ComDeviceStatus comDevice = com.AddOfflineDevice(change.NewDeviceAddr, change.DeviceClassWithHw);
                    // The new status object is given its display name from the class, as addDevice
                    // does for scanned devices.
                    string deviceName = CalderixDeviceInformation.Instance.GetDeviceName(comDevice.DeviceClass);
                    comDevice.SetDeviceName(deviceName);
                    try
                    {
                        // Update writes grid cells, so it must run on the grid's thread.
                        if (grid.InvokeRequired)
                        {
                            grid.BeginInvoke(new Action<ComDeviceStatus>(change.Update), new object[] { comDevice });
                        }
                        else
                        {
                            change.Update(comDevice);
                        }
                    }
                    catch
                    {
                        // simply ignore; used for running asynch as the UI may be killed
                    }
                }
            }
        }

        /// <summary>
        /// Raised by com for each device that answers the query.
        /// </summary>
        void com_NewDevice(object sender, NewDeviceEventArgs e)
        {
            addDevice(e.DeviceStatus);
        }

        /// <summary>
        /// All four cells get the same status object; each column picks out the field it shows.
        /// </summary>
        private void addDevice(ComDeviceStatus status)
        {
            string name = CalderixDeviceInformation.Instance.GetDeviceName(status.DeviceClass);
            status.SetDeviceName(name);
            object[] data = new object[4] {
                status, status, status, status
            };
            gridAddRows(data);
        }

        delegate void GridAddDelegate(object[] data);
        /// <summary>
        /// Re-posts itself onto the grid's thread when needed. Each added row is selected, so by
        /// default every found device is selected, matching checkBoxAddAll, which starts checked.
        /// The catch drops failures once the UI is gone.
        /// </summary>
        void gridAddRows(object[] data)
        {
            try
            {
                if (grid.InvokeRequired)
                {
                    GridAddDelegate d = new GridAddDelegate(gridAddRows);
                    grid.BeginInvoke(d, new object[] { data });
                }
                else
                {
                    int rowIndex = grid.Rows.Add(data);
                    // Selecting the row raises SelectionChanged, which enables the OK button.
                    grid.Rows[rowIndex].Selected = true;
                    updateLabelCount();
                }
            }
            catch
            {
                // simply ignore; used for running asynch as the UI may be killed
            }
        }

        /// <summary>
        /// The grid is created here rather than in InitializeComponent and docked into the upper
        /// split panel; initGrid and initColumns need dict and must run before rows arrive.
        /// </summary>
        private void DeviceScan_Load(object sender, EventArgs e)
        {
            grid = new DeviceSearchGrid();
            grid.Dock = System.Windows.Forms.DockStyle.Fill;
            grid.Parent = split.Panel1;
            initGrid();
            initColumns();
            updateLabelCount();
            // Stays disabled until grid_SelectionChanged sees a selected row.
            buttonOk.Enabled = false;
            if(waitOnce)
            {
                waitOnce = false;
                // if device asker is running asynch, wait for some answers before continue
                for (int a = 0; a < 10; a++)
                {
                    System.Threading.Thread.Sleep(50);
                    Application.DoEvents();
                }
            }
            startQuery();
        }

        /// <summary>
        /// DoubleBuffered is protected on DataGridView, so a subclass is needed to turn it on; it
        /// reduces flicker from the periodic refresh by gridRefreshTimer.
        /// </summary>
        internal class DeviceSearchGrid : DataGridView
        {
            public DeviceSearchGrid()
                : base()
            {
                this.DoubleBuffered = true;
            }
        }
        private void initGrid()
        {
            grid.AutoSize = false; // the Fill dock sizes it; auto-sized, Mono repaints it without end
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            grid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            grid.Dock = DockStyle.Fill;
            grid.AllowDrop = false;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.BackgroundColor = SystemColors.Window;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Full-row multi-selection is what SelectedRows, the menus and addSelected work on.
            grid.MultiSelect = true;
            grid.AllowUserToOrderColumns = true;
            grid.RowHeadersVisible = false;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToResizeColumns = true;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // Needed because every cell holds a ComDeviceStatus object rather than a plain
            // comparable value.
            grid.SortCompare += new DataGridViewSortCompareEventHandler(grid_SortCompare);
            initContextMenuSingleSelect();
            initContextMenuMultiSelect();
            grid.MouseClick += new MouseEventHandler(grid_MouseClick);
            grid.DoubleClick += new EventHandler(grid_DoubleClick);
            grid.SelectionChanged += new EventHandler(grid_SelectionChanged);
            grid.KeyDown += new KeyEventHandler(grid_KeyDown);
        }

        /// <summary>
        /// Return closes the dialog with OK, so DeviceScan_FormClosed then passes on the selection;
        /// Handled stops the grid from also moving to the next row.
        /// </summary>
        private void grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Passes the selection on at once without closing the form.
        /// </summary>
        private void grid_DoubleClick(object sender, EventArgs e)
        {
            addSelected();
        }

        /// <summary>
        /// Each column compares the one field it shows. If either cell value is not a
        /// ComDeviceStatus, Handled stays false and the grid falls back to its default comparison.
        /// </summary>
        void grid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.Column == cnId)
            {
                ComDeviceStatus statusV1 = e.CellValue1 as ComDeviceStatus;
                ComDeviceStatus statusV2 = e.CellValue2 as ComDeviceStatus;
                if (statusV1 != null && statusV2 != null)
                {
                    // Only the sign of the result matters to the grid.
                    e.SortResult = statusV1.DeviceAddr - statusV2.DeviceAddr;
                    e.Handled = true;
                }
            }
            else if (e.Column == cnVersion)
            {
                ComDeviceStatus statusV1 = e.CellValue1 as ComDeviceStatus;
                ComDeviceStatus statusV2 = e.CellValue2 as ComDeviceStatus;
                if (statusV1 != null && statusV2 != null)
                {
                    // Packs three version bytes into one number so they compare numerically:
                    // {1,10,0} gives 65536+2560 = 68096, {1,9,5} gives 65536+2304+5 = 67845, so
                    // 1.10.0 sorts after 1.9.5.
                    int vV1 = (statusV1.DataTypeEmulation.Version[0] << 16) + (statusV1.DataTypeEmulation.Version[1] << 8) + statusV1.DataTypeEmulation.Version[2];
                    int vV2 = (statusV2.DataTypeEmulation.Version[0] << 16) + (statusV2.DataTypeEmulation.Version[1] << 8) + statusV2.DataTypeEmulation.Version[2];
                    e.SortResult = vV1 - vV2;
                    e.Handled = true;
                }
            }
            else if (e.Column == cnNode)
            {
                ComDeviceStatus nodeV1 = e.CellValue1 as ComDeviceStatus;
                ComDeviceStatus nodeV2 = e.CellValue2 as ComDeviceStatus;
                if (nodeV1 != null && nodeV2 != null)
                {
                    // Rows with equal nodes are ordered by address.
                    e.SortResult = String.Compare(nodeV1.Node, nodeV2.Node);
                    if (nodeV1.Node == nodeV2.Node)
                    {
                        e.SortResult = nodeV1.DeviceAddr - nodeV2.DeviceAddr;
                    }
                    e.Handled = true;
                }
            }
            else if (e.Column == cnDevice)
            {
                ComDeviceStatus driverV1 = e.CellValue1 as ComDeviceStatus;
                ComDeviceStatus driverV2 = e.CellValue2 as ComDeviceStatus;
                if (driverV1 != null && driverV2 != null)
                {
                    // Rows with the same device name are ordered by address.
                    e.SortResult = String.Compare(driverV1.DeviceName, driverV2.DeviceName);
                    if (driverV1.DeviceName == driverV2.DeviceName)
                    {
                        e.SortResult = driverV1.DeviceAddr - driverV2.DeviceAddr;
                    }
                    e.Handled = true;
                }
            }
        }

        void grid_SelectionChanged(object sender, EventArgs e)
        {
            // OK is enabled only while at least one row is selected.
            if (grid.SelectedRows.Count > 0)
            {
                buttonOk.Enabled = true;
            }
            else
            {
                buttonOk.Enabled = false;
            }
            updateLabelCount();
        }

        void grid_MouseClick(object sender, MouseEventArgs e)
        {
            // With no row selected, a right-click shows no menu.
            if (e.Button == MouseButtons.Right)
            {
                if (grid.SelectedRows.Count == 1)
                {
                    contextMenuSingleSelect.Show(grid, e.Location);
                }
                else if (grid.SelectedRows.Count > 1)
                {
                    contextMenuMultiSelect.Show(grid, e.Location);
                }
            }
        }

        /// <summary>
        /// The multi-select menu leaves out amplifier setup and address change, which act on one
        /// device.
        /// </summary>
        private void initContextMenuMultiSelect()
        {
            ToolStripItem addDevice = new ToolStripMenuItem(dict.Get(285));
            ToolStripItem removeDevice = new ToolStripMenuItem(dict.Get(282));
            ToolStripItem fwUpdate = new ToolStripMenuItem("Firmware update");

            addDevice.Click += new EventHandler(buttonAdd_Click);
            removeDevice.Click += new EventHandler(menuItemRemove_Click);
            fwUpdate.Click += new EventHandler(menuItemFwUpdate_Click);

            contextMenuMultiSelect.Items.Add(addDevice);
            contextMenuMultiSelect.Items.Add(new ToolStripSeparator());
            contextMenuMultiSelect.Items.Add(removeDevice);
            contextMenuMultiSelect.Items.Add(fwUpdate);
        }

        /// <summary>
        /// Adds amplifier setup and address change to the actions the multi-select menu offers.
        /// </summary>
        private void initContextMenuSingleSelect()
        {
            ToolStripItem addDevice = new ToolStripMenuItem(dict.Get(284));
            ToolStripItem removeDevice = new ToolStripMenuItem(dict.Get(281));
            ToolStripItem ampSetup = new ToolStripMenuItem("Amplifier setup");
            ToolStripItem fwUpdate = new ToolStripMenuItem("Firmware update");
            ToolStripItem menuItemChangeDeviceId = new ToolStripMenuItem(dict.Get(129));

            addDevice.Click += new EventHandler(buttonAdd_Click);
            removeDevice.Click += new EventHandler(menuItemRemove_Click);
            menuItemChangeDeviceId.Click += new EventHandler(menuItemCalteZaId_Click);
            ampSetup.Click += new EventHandler(menuItemAmpSetup_Click);
            fwUpdate.Click += new EventHandler(menuItemFwUpdate_Click);

            contextMenuSingleSelect.Items.Add(addDevice);
            contextMenuSingleSelect.Items.Add(new ToolStripSeparator());
            contextMenuSingleSelect.Items.Add(removeDevice);
            contextMenuSingleSelect.Items.Add(ampSetup);
            contextMenuSingleSelect.Items.Add(fwUpdate);
            contextMenuSingleSelect.Items.Add(menuItemChangeDeviceId);
        }

        /// <summary>
        /// Collects the addresses first, then suspends monitoring of each one for as long as the
        /// modal firmware dialog is open, and resumes every one after ShowDialog returns. Nothing
        /// happens when no selected row holds a status.
        /// </summary>
        private void menuItemFwUpdate_Click(object sender, EventArgs e)
        {
            List<int> selectedAddresses = new List<int>();
            lock (lockObject)
            {
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
                    if (status != null)
                    {
                        selectedAddresses.Add(status.DeviceAddr);
                    }
                }
            }
            if (selectedAddresses.Count > 0)
            {
                foreach(int address in selectedAddresses)
                {
                    com.SuspendDeviceMonitoring(address);
                }
                FwUpdateForm fwUpdate = new FwUpdateForm(com, selectedAddresses);
                fwUpdate.ShowDialog();
                foreach(int address in selectedAddresses)
                {
                    com.ResumeDeviceMonitoring(address);
                }
            }
        }

        /// <summary>
        /// Returns the status of the last selected row in SelectedRows order that holds one, or
        /// null when none does.
        /// </summary>
        ComDeviceStatus getCurrentDeviceStatus()
        {
            ComDeviceStatus status = null;
            lock (lockObject)
            {
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    ComDeviceStatus currentStatus = row.Cells[0].Value as ComDeviceStatus;
                    if (currentStatus != null)
                    {
                        status = currentStatus;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Returns quietly when nothing is selected; devices whose class has no amplifier setup get
        /// a message box instead of the form.
        /// </summary>
        private void menuItemAmpSetup_Click(object sender, EventArgs e)
        {
            ComDeviceStatus status = getCurrentDeviceStatus();
            if (status == null)
            {
                return;
            }
            if (CalderixDeviceInformation.Instance.HasAmplifierSetup(status.DeviceClass))
            {
                // The class also decides whether the setup form shows measurements.
                bool showMeasurements = CalderixDeviceInformation.Instance.HasAmplifierMeasurement(status.DeviceClass);
                Calderix.AmplifierSetup.AmplifierSetupForm amp = new Calderix.AmplifierSetup.AmplifierSetupForm(com, status.DeviceAddr, showMeasurements);
                // Monitoring of the device is suspended only while the modal setup form is open.
                com.SuspendDeviceMonitoring(status.DeviceAddr);
                amp.ShowDialog();
                com.ResumeDeviceMonitoring(status.DeviceAddr);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("No amplififer setup available for this device.");
            }             
        }

        /// <summary>
        /// FillWeight sets relative widths: 20, 80, 60 and 120 out of 280 give about 7%, 29%, 21%
        /// and 43% of the grid width. Cells are read-only and centred.
        /// </summary>
        private void initColumns()
        {
            cnId.HeaderText = dict.Get(93);
            cnId.FillWeight = 20;
            cnId.MinimumWidth = 20;

            cnDevice.HeaderText = dict.Get(91);
            cnDevice.FillWeight = 80;
            cnDevice.MinimumWidth = 80;

            cnVersion.HeaderText = dict.Get(94);
            cnVersion.FillWeight = 60;
            cnVersion.MinimumWidth = 60;

            cnNode.HeaderText = dict.Get(298);
            cnNode.FillWeight = 120;
            cnNode.MinimumWidth = 120;

            DataGridViewColumn[] columns = new DataGridViewColumn[] {
                cnId, cnDevice, cnVersion, cnNode
            };
            foreach (DataGridViewColumn column in columns)
            {
                column.ReadOnly = true;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            grid.Columns.AddRange(columns);
        }

        /// <summary>
        /// Text that does not parse falls back to the matching bound, and both values are then
        /// clamped into [FirstDeviceAddr, LastDeviceAddr]; "abc" in the from box gives
        /// FirstDeviceAddr and a value above the top gives LastDeviceAddr. The order of the two is
        /// not swapped here.
        /// </summary>
        private void getDeviceAddrRange()
        {
            try
            {
                fromDeviceAddr = Convert.ToInt32(textBoxFromDeviceAddr.Text);
            }
            catch
            {
                fromDeviceAddr = CalderixCom.FirstDeviceAddr;
            }
            try
            {
                toDeviceAddr = Convert.ToInt32(textBoxToDeviceAddr.Text);
            }
            catch
            {
                toDeviceAddr = CalderixCom.LastDeviceAddr;
            }
            if (fromDeviceAddr < CalderixCom.FirstDeviceAddr)
            {
                fromDeviceAddr = CalderixCom.FirstDeviceAddr;
            }
            if (fromDeviceAddr > CalderixCom.LastDeviceAddr)
            {
                fromDeviceAddr = CalderixCom.LastDeviceAddr;
            }
            if (toDeviceAddr < CalderixCom.FirstDeviceAddr)
            {
                toDeviceAddr = CalderixCom.FirstDeviceAddr;
            }
            if (toDeviceAddr > CalderixCom.LastDeviceAddr)
            {
                toDeviceAddr = CalderixCom.LastDeviceAddr;
            }
        }

        private void buttonScan_Click(object sender, EventArgs e)
        {
            startQuery();
        }

        /// <summary>
        /// Cancels any running query before starting a new one, then writes the clamped values back
        /// to the text boxes. A reversed range is swapped, so from 20 to 5 queries 5 to 20.
        /// GetQueryCount right after Query becomes the progress maximum that
        /// queryProgressTimer_Tick counts down from.
        /// </summary>
        private void startQuery()
        {
            labelCollision.Text = "";
            queryProgressTimer.Stop();
            queryProgress.Value = 0;
            com.CancelQuery();
            getDeviceAddrRange();
            textBoxFromDeviceAddr.Text = fromDeviceAddr.ToString();
            textBoxToDeviceAddr.Text = toDeviceAddr.ToString();
            if (fromDeviceAddr > toDeviceAddr)
            {
                com.Query(toDeviceAddr, fromDeviceAddr);
            }
            else
            {
                com.Query(fromDeviceAddr, toDeviceAddr);
            }
            queryProgress.Maximum = com.GetQueryCount();
            queryProgress.Visible = true;
            queryProgressTimer.Start();
        }

        /// <summary>
        /// Cancels the query and waits 100 ms before detaching the com handlers, so later events no
        /// longer reach this form.
        /// </summary>
        private void DeviceScan_FormClosing(object sender, FormClosingEventArgs e)
        {
            com.CancelQuery();
            System.Threading.Thread.Sleep(100);
            com.Collision -= com_Collision;
            com.NewDevice -= com_NewDevice;
            com.DataReceived -= com_DataReceived;
        }

        /// <summary>
        /// With OK, the selection is passed on first and those rows leave the grid. Every device
        /// still listed is then removed from com, so Cancel drops every found device.
        /// getDeviceAddrRange refreshes FromDeviceAddr and ToDeviceAddr from the text boxes for the
        /// caller.
        /// </summary>
        private void DeviceScan_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                addSelected();
            }
            foreach (DataGridViewRow row in grid.Rows)
            {
                ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
                com.Remove(status.DeviceAddr);
            }
            getDeviceAddrRange();
        }

        /// <summary>
        /// Raised once for each selected device that is passed on.
        /// </summary>
        public event NewDeviceEventHandler NewDevice;

        /// <summary>
        /// Rows are collected first and removed afterwards, because removing them changes
        /// SelectedRows during the loop. A row is removed only when NewDevice has a subscriber;
        /// without one it stays, and DeviceScan_FormClosed later removes its device from com.
        /// </summary>
        private void addSelected()
        {
            List<DataGridViewRow> tobeRemoved = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                if (NewDevice != null)
                {
                    ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
                    if (status != null)
                    {
                        NewDevice(this, new NewDeviceEventArgs(status));
                    }
                    tobeRemoved.Add(row);
                }
            }
            foreach (DataGridViewRow row in tobeRemoved)
            {
                grid.Rows.Remove(row);
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            addSelected();
        }

        /// <summary>
        /// Drops each selected device from com and from the grid; rows without a status are left
        /// alone.
        /// </summary>
        private void menuItemRemove_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> tobeRemoved = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
                if (status != null)
                {
                    tobeRemoved.Add(row);
                    com.Remove(status.DeviceAddr);
                }
            }
            foreach (DataGridViewRow row in tobeRemoved)
            {
                grid.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Works on the last selected row that holds a status. The user picks from addresses 1 to
        /// 254 that are free or the device's current address. On OK, the pending change is stored
        /// under a fresh send id before DeviceSetNewAddress is sent, so the reply handled by
        /// com_DataReceived can find it.
        /// </summary>
        private void menuItemCalteZaId_Click(object sender, EventArgs e)
        {
            List<int> addrList = new List<int>();
            List<int> freeAddrList = com.GetFreeAddrList();
            int oldDeviceAddr = 0;
            int deviceClassWithHw = 0;
            DataGridViewRow row = null;
            lock (lockObject)
            {
                foreach (DataGridViewRow r in grid.SelectedRows)
                {
                    ComDeviceStatus status = r.Cells[0].Value as ComDeviceStatus;
                    if (status != null)
                    {
                        oldDeviceAddr = status.DeviceAddr;
                        deviceClassWithHw = status.DeviceClassWithHw;
                        row = r;
                    }
                }
            }

            for (int a = 1; a < 255; a++)
            {
                if (freeAddrList.Contains(a) || a == oldDeviceAddr)
                {
                    addrList.Add(a);
                }
            }
            ChangeDeviceAddr dlg = new ChangeDeviceAddr(addrList, oldDeviceAddr, dict);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                int newDeviceAddr = dlg.NewDeviceAddr;
                int sendId = com.GetNextSendId();
                // TryAdd fails only if that send id is already pending, and then nothing is sent.
                if (deviceAddrChangeList.TryAdd(sendId, new DeviceAddrChangeInformation(oldDeviceAddr, newDeviceAddr, deviceClassWithHw, row)))
                {
                    DeviceSetNewAddress deviceAddressChange = new DeviceSetNewAddress(oldDeviceAddr, newDeviceAddr, 3, sendId);
                    com.Send(deviceAddressChange);
                }
            }
        }

        private void queryProgressTimer_Tick(object sender, EventArgs e)
        {
            // Progress is the total minus the queries still open: a maximum of 32 with 20 left
            // gives 12. When none are left, val equals the maximum and the bar hides; a negative
            // value, meaning the count rose above the start, also stops the timer.
            int val = queryProgress.Maximum - com.GetQueryCount();
            if (val >= queryProgress.Maximum || val < 0)
            {
                queryProgress.Visible = false;
                queryProgressTimer.Stop();
            }
            else
            {
                queryProgress.Value = val;
            }
        }

        private void gridRefreshTimer_Tick(object sender, EventArgs e)
        {
            // Repaints every 2500 ms so the cells show the current state of the status objects
            // they hold.
            grid.Refresh();
        }

        /// <summary>
        /// The handler is detached while Checked is set here so the change does not call SelectAll
        /// or ClearSelection: with 3 of 5 rows selected the box just unchecks and keeps the
        /// selection.
        /// </summary>
        private void updateLabelCount()
        {
            labelCount.Text = String.Format(dict.Get(292), grid.SelectedRows.Count, grid.Rows.Count);
            checkBoxAddAll.CheckedChanged -= checkBoxAddAll_CheckedChanged;
            checkBoxAddAll.Checked = grid.SelectedRows.Count == grid.Rows.Count;
            checkBoxAddAll.CheckedChanged += checkBoxAddAll_CheckedChanged;
        }

        /// <summary>
        /// Select all or clear all; either way SelectionChanged then updates the OK button and the
        /// count label.
        /// </summary>
        private void checkBoxAddAll_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxAddAll.Checked)
            {
                grid.SelectAll();
            }
            else
            {
                grid.ClearSelection();
            }
        }

        /// <summary>
        /// F3 starts a new scan from anywhere in the form; the key still goes on to the base
        /// handling.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN)
            {
                if ((int)m.WParam == (int)Keys.F3) { startQuery(); }
            }
            return base.ProcessKeyPreview(ref m);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds both timers, so disposing it stops them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonScan = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelFrom = new System.Windows.Forms.Label();
            this.labelTo = new System.Windows.Forms.Label();
            this.textBoxFromDeviceAddr = new System.Windows.Forms.TextBox();
            this.textBoxToDeviceAddr = new System.Windows.Forms.TextBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.split = new System.Windows.Forms.SplitContainer();
            this.labelCollision = new System.Windows.Forms.Label();
            this.checkBoxAddAll = new System.Windows.Forms.CheckBox();
            this.labelCount = new System.Windows.Forms.Label();
            this.queryProgress = new System.Windows.Forms.ProgressBar();
            this.queryProgressTimer = new System.Windows.Forms.Timer(this.components);
            this.gridRefreshTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.split)).BeginInit();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonScan
            // 
            this.buttonScan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonScan.Location = new System.Drawing.Point(223, 43);
            this.buttonScan.Name = "buttonScan";
            this.buttonScan.Size = new System.Drawing.Size(75, 23);
            this.buttonScan.TabIndex = 0;
            this.buttonScan.Text = "Scan";
            this.buttonScan.UseVisualStyleBackColor = true;
            this.buttonScan.Click += new System.EventHandler(this.buttonScan_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(852, 42);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // labelFrom
            // 
            this.labelFrom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelFrom.AutoSize = true;
            this.labelFrom.Location = new System.Drawing.Point(8, 29);
            this.labelFrom.Name = "labelFrom";
            this.labelFrom.Size = new System.Drawing.Size(76, 13);
            this.labelFrom.TabIndex = 2;
            this.labelFrom.Text = "From device id";
            // 
            // labelTo
            // 
            this.labelTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelTo.AutoSize = true;
            this.labelTo.Location = new System.Drawing.Point(114, 29);
            this.labelTo.Name = "labelTo";
            this.labelTo.Size = new System.Drawing.Size(66, 13);
            this.labelTo.TabIndex = 3;
            this.labelTo.Text = "To device id";
            // 
            // textBoxFromDeviceAddr
            // 
            this.textBoxFromDeviceAddr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxFromDeviceAddr.Location = new System.Drawing.Point(11, 45);
            this.textBoxFromDeviceAddr.Name = "textBoxFromDeviceAddr";
            this.textBoxFromDeviceAddr.Size = new System.Drawing.Size(100, 20);
            this.textBoxFromDeviceAddr.TabIndex = 4;
            this.textBoxFromDeviceAddr.Text = "1";
            // 
            // textBoxToDeviceAddr
            // 
            this.textBoxToDeviceAddr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxToDeviceAddr.Location = new System.Drawing.Point(117, 45);
            this.textBoxToDeviceAddr.Name = "textBoxToDeviceAddr";
            this.textBoxToDeviceAddr.Size = new System.Drawing.Size(100, 20);
            this.textBoxToDeviceAddr.TabIndex = 5;
            this.textBoxToDeviceAddr.Text = "20";
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(771, 42);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 6;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // split
            // 
            this.split.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.split.Dock = System.Windows.Forms.DockStyle.Fill;
            this.split.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.split.Location = new System.Drawing.Point(0, 0);
            this.split.Name = "split";
            this.split.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // split.Panel2
            // 
            this.split.Panel2.Controls.Add(this.labelCollision);
            this.split.Panel2.Controls.Add(this.checkBoxAddAll);
            this.split.Panel2.Controls.Add(this.labelCount);
            this.split.Panel2.Controls.Add(this.queryProgress);
            this.split.Panel2.Controls.Add(this.labelFrom);
            this.split.Panel2.Controls.Add(this.textBoxToDeviceAddr);
            this.split.Panel2.Controls.Add(this.buttonOk);
            this.split.Panel2.Controls.Add(this.textBoxFromDeviceAddr);
            this.split.Panel2.Controls.Add(this.buttonScan);
            this.split.Panel2.Controls.Add(this.buttonCancel);
            this.split.Panel2.Controls.Add(this.labelTo);
            this.split.Size = new System.Drawing.Size(940, 473);
            this.split.SplitterDistance = 391;
            this.split.TabIndex = 8;
            // 
            // labelCollision
            // 
            this.labelCollision.AutoSize = true;
            this.labelCollision.ForeColor = System.Drawing.Color.Red;
            this.labelCollision.Location = new System.Drawing.Point(301, 29);
            this.labelCollision.Name = "labelCollision";
            this.labelCollision.Size = new System.Drawing.Size(45, 13);
            this.labelCollision.TabIndex = 12;
            this.labelCollision.Text = "Collision";
            // 
            // checkBoxAddAll
            // 
            this.checkBoxAddAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxAddAll.AutoSize = true;
            this.checkBoxAddAll.Checked = true;
            this.checkBoxAddAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAddAll.Location = new System.Drawing.Point(771, 19);
            this.checkBoxAddAll.Name = "checkBoxAddAll";
            this.checkBoxAddAll.Size = new System.Drawing.Size(98, 17);
            this.checkBoxAddAll.TabIndex = 11;
            this.checkBoxAddAll.Text = "Add all devices";
            this.checkBoxAddAll.UseVisualStyleBackColor = true;
            this.checkBoxAddAll.CheckedChanged += new System.EventHandler(this.checkBoxAddAll_CheckedChanged);
            // 
            // labelCount
            // 
            this.labelCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelCount.AutoSize = true;
            this.labelCount.Location = new System.Drawing.Point(531, 48);
            this.labelCount.Name = "labelCount";
            this.labelCount.Size = new System.Drawing.Size(13, 13);
            this.labelCount.TabIndex = 8;
            this.labelCount.Text = "0";
            // 
            // queryProgress
            // 
            this.queryProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.queryProgress.Location = new System.Drawing.Point(304, 45);
            this.queryProgress.Name = "queryProgress";
            this.queryProgress.Size = new System.Drawing.Size(221, 20);
            this.queryProgress.TabIndex = 7;
            // 
            // queryProgressTimer
            // 
            this.queryProgressTimer.Interval = 250;
            this.queryProgressTimer.Tick += new System.EventHandler(this.queryProgressTimer_Tick);
            // 
            // gridRefreshTimer
            // 
            this.gridRefreshTimer.Enabled = true;
            this.gridRefreshTimer.Interval = 2500;
            this.gridRefreshTimer.Tick += new System.EventHandler(this.gridRefreshTimer_Tick);
            // 
            // DeviceScan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(940, 473);
            this.Controls.Add(this.split);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(850, 320);
            this.Name = "DeviceScan";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Find devices";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DeviceScan_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DeviceScan_FormClosed);
            this.Load += new System.EventHandler(this.DeviceScan_Load);
            this.split.Panel2.ResumeLayout(false);
            this.split.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.split)).EndInit();
            this.split.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonScan;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelFrom;
        private System.Windows.Forms.Label labelTo;
        private System.Windows.Forms.TextBox textBoxFromDeviceAddr;
        private System.Windows.Forms.TextBox textBoxToDeviceAddr;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.SplitContainer split;
        /// <summary>
        /// Started by startQuery and ticks every 250 ms until queryProgressTimer_Tick stops it.
        /// </summary>
        private System.Windows.Forms.Timer queryProgressTimer;
        private System.Windows.Forms.ProgressBar queryProgress;
        /// <summary>
        /// Enabled from the start and ticks every 2500 ms for the life of the form.
        /// </summary>
        private System.Windows.Forms.Timer gridRefreshTimer;
        private System.Windows.Forms.Label labelCount;
        private System.Windows.Forms.CheckBox checkBoxAddAll;
        private System.Windows.Forms.Label labelCollision;
    }
}
