/*
 * Shows a list of device settings objects in a multi-select grid and lets the user change auto
 * power save, pilot tone error, switch configuration and password lock for all selected rows at
 * once. Each row holds the device address, name and alias as plain values, plus the same settings
 * object in all five settings columns, so any of those cells yields the device; the handlers read
 * it through the auto power save column. The constructor builds the grid, columns and context
 * menu, then fills the rows and subscribes to each object's NewData event; Load wires the grid
 * events, and closing the form unsubscribes again. Each change handler gathers a shared current
 * value or a mixed marker from grid.SelectedRows, shows a modal dialog and, on OK, writes the
 * result to each selected object before repainting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalveZa.AdvancedSettings
{
    public class AdvancedSettingsDialog : Form
    {
        #region Private fields

        private SplitContainer split;
        private DataGridView grid;
        private Button buttonCancel;
        private IContainer components;
        private Button buttonSetErrorOnPilotToneFault;
        private Button buttonSetAutoPowerSave;
        /// <summary>
        /// The context menu and its items are created as field initializers, so they exist before
        /// the constructor calls initContextMenu to nest and wire them.
        /// </summary>
        private ContextMenuStrip menu = new ContextMenuStrip();
        private ToolStripMenuItem menuItemAutoPowerSave = new ToolStripMenuItem("Set auto power save");
        private ToolStripMenuItem menuItemPilotToneConfig = new ToolStripMenuItem("Set pilot tone config");
        private ToolStripMenuItem menuItemSwitchConfig = new ToolStripMenuItem("Set switch config");
        private ToolStripMenuItem menuItemPasswordLock = new ToolStripMenuItem("Password lock");
        private ToolStripMenuItem menuItemLock = new ToolStripMenuItem("Lock");
        private ToolStripMenuItem menuItemUnlock = new ToolStripMenuItem("Unlock");
        private ToolStripMenuItem menuItemReset = new ToolStripMenuItem("Reset");
        private DataGridViewTextBoxColumn cnDeviceAddr;
        private DataGridViewTextBoxColumn cnDevice;
        private DataGridViewTextBoxColumn cnDeviceName;
        private DataGridViewTextBoxColumn cnAutoPowerSave;
        private DataGridViewTextBoxColumn cnPilotTone;
        private DataGridViewTextBoxColumn cnSwitch1;
        private DataGridViewTextBoxColumn cnSwitch2;
        private DataGridViewTextBoxColumn cnPasswordLock;
        /// <summary>
        /// The list passed to the constructor, kept so OnFormClosed can remove the NewData handler
        /// from each object again.
        /// </summary>
        private List<AdvancedSettingsData> advancedSettingsData;

        /// <summary>
        /// Lets refresh pass itself to BeginInvoke when it is called from a thread other than the
        /// grid's.
        /// </summary>
        private delegate void GridRefreshDelegate();

        #endregion

        #region Constructors

        internal AdvancedSettingsDialog(List<AdvancedSettingsData> advancedSettingsData)
        {
            // InitializeComponent must run first because it creates split, whose Panel1 becomes
            // the grid's parent below.
            InitializeComponent();

            // The field is typed as DataGridView but holds an AdvancedSettingsGrid; the columns
            // must exist before initData adds rows of eight cells.
            grid = new AdvancedSettingsGrid();
            initGrid();
            initColumns();
            initContextMenu();

            grid.Parent = split.Panel1;

            // Rows are added last; their settings cells hold references to the caller's objects,
            // since AdvancedSettingsData is a reference type, so changes made through the grid
            // reach those same objects.
            initData(advancedSettingsData);
        }

        #endregion

        #region Private functions

        #region Events

        private void AdvancedSettingsDialog_Load(object sender, EventArgs e)
        {
            // Starts with every row selected. SelectionChanged is not subscribed yet, so
            // enableControls is called directly to set the buttons and menu items for that
            // selection.
            grid.SelectAll();

            enableControls();

            // Handlers are attached only now, after the initial selection, so none of them fire
            // during construction or during SelectAll.
            grid.SelectionChanged += new EventHandler(grid_SelectionChanged);
            grid.MouseClick += new MouseEventHandler(grid_MouseClick);
            grid.SortCompare += new DataGridViewSortCompareEventHandler(grid_SortCompare);
            grid.KeyDown += new KeyEventHandler(grid_KeyDown);
        }

        void grid_KeyDown(object sender, KeyEventArgs e)
        {
            // The Apps key opens the context menu at the grid's top-left corner, because there is
            // no mouse position to use.
            if (e.KeyCode == Keys.Apps)
            {
                showContextMenu(new Point(0, 0));
            }
        }

        /// <summary>
        /// Custom ordering for the five settings columns, whose cell values are settings objects
        /// rather than comparable values. The ID, Device and Name columns are left to the grid's
        /// default comparison because Handled stays false for them. Each branch breaks ties by
        /// DeviceAddr, so rows with equal settings stay in address order.
        /// </summary>
        void grid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.Column == cnAutoPowerSave)
            {
                AdvancedSettingsData d1 = e.CellValue1 as AdvancedSettingsData;
                AdvancedSettingsData d2 = e.CellValue2 as AdvancedSettingsData;
                int time1 = d1.GetAutoPowerSaveTime();
                int time2 = d2.GetAutoPowerSaveTime();
                // Example: times 0 and 30 become 100000000 and 30, so the result is positive and
                // the device with power save off sorts after the one with 30.
                if (time1 == 0)
                {
                    time1 = 100000000; // Off should sort last.
                }
                if (time2 == 0)
                {
                    time2 = 100000000;
                }
                e.SortResult = time1 - time2;
                if (e.SortResult == 0)
                {
                    e.SortResult = d1.DeviceAddr - d2.DeviceAddr;
                }
                e.Handled = true;
            }
            else if (e.Column == cnPilotTone)
            {
                AdvancedSettingsData d1 = e.CellValue1 as AdvancedSettingsData;
                AdvancedSettingsData d2 = e.CellValue2 as AdvancedSettingsData;
                int value1 = 0;
                int value2 = 0;
                // False maps to 0 and true to 1, so in ascending order devices without the error
                // setting come first.
                if (d1.GetErrorOnPilotToneFault())
                {
                    value1 = 1;
                }
                if (d2.GetErrorOnPilotToneFault())
                {
                    value2 = 1;
                }
                e.SortResult = value1 - value2;
                if (e.SortResult == 0)
                {
                    e.SortResult = d1.DeviceAddr - d2.DeviceAddr;
                }
                e.Handled = true;
            }
            else if (e.Column == cnSwitch1)
            {
                AdvancedSettingsData d1 = e.CellValue1 as AdvancedSettingsData;
                AdvancedSettingsData d2 = e.CellValue2 as AdvancedSettingsData;
                // The switch and lock columns compare by their display strings, so their order
                // follows String.Compare on that text rather than any numeric meaning.
                e.SortResult = String.Compare(d1.GetSwitch1String(), d2.GetSwitch1String());
                if (e.SortResult == 0)
                {
                    e.SortResult = d1.DeviceAddr - d2.DeviceAddr;
                }
                e.Handled = true;
            }
            else if (e.Column == cnSwitch2)
            {
                AdvancedSettingsData d1 = e.CellValue1 as AdvancedSettingsData;
                AdvancedSettingsData d2 = e.CellValue2 as AdvancedSettingsData;
                e.SortResult = String.Compare(d1.GetSwitch2String(), d2.GetSwitch2String());
                if (e.SortResult == 0)
                {
                    e.SortResult = d1.DeviceAddr - d2.DeviceAddr;
                }
                e.Handled = true;
            }
            else if (e.Column == cnPasswordLock)
            {
                AdvancedSettingsData d1 = e.CellValue1 as AdvancedSettingsData;
                AdvancedSettingsData d2 = e.CellValue2 as AdvancedSettingsData;
                e.SortResult = String.Compare(d1.GetLockString(), d2.GetLockString());
                if (e.SortResult == 0)
                {
                    e.SortResult = d1.DeviceAddr - d2.DeviceAddr;
                }
                e.Handled = true;
            }
        }

        private void grid_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the right button opens the menu, at the click point in grid coordinates.
            if (e.Button == MouseButtons.Right)
            {
                showContextMenu(e.Location);
            }
        }

        private void showContextMenu(Point location)
        {
            menu.Show(grid, location);
        }

        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            enableControls();
        }

        /// <summary>
        /// Everything starts disabled and is enabled when at least one selected device supports the
        /// feature; the handlers then act on all selected rows. With no selection everything stays
        /// disabled. The Lock, Unlock and Reset sub-items are never changed here and are reachable
        /// only through the password lock item.
        /// </summary>
        private void enableControls()
        {
            buttonSetAutoPowerSave.Enabled = false;
            buttonSetErrorOnPilotToneFault.Enabled = false;
            menuItemAutoPowerSave.Enabled = false;
            menuItemPilotToneConfig.Enabled = false;
            menuItemSwitchConfig.Enabled = false;
            menuItemPasswordLock.Enabled = false;
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                // Any of the five settings columns would give the same object; the null check
                // skips a row whose cell holds something else.
                AdvancedSettingsData d = row.Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
                if (d != null)
                {
                    if (d.SupportsAutoPowerSave)
                    {
                        menuItemAutoPowerSave.Enabled = true;
                        buttonSetAutoPowerSave.Enabled = true;
                    }
                    if (d.SupportsPilotToneConfig)
                    {
                        menuItemPilotToneConfig.Enabled = true;
                        buttonSetErrorOnPilotToneFault.Enabled = true;
                    }
                    if (d.SupportsSwitchConfiguration)
                    {
                        menuItemSwitchConfig.Enabled = true;
                    }
                    if (d.SupportsPasswordLockControl)
                    {
                        menuItemPasswordLock.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Cell order matches the column order from initColumns: the address goes under ID, Name
        /// under Device, and Alias under Name, then the same object goes under each of the five
        /// settings columns.
        /// </summary>
        private void initData(List<AdvancedSettingsData> advancedSettingsData)
        {
            this.advancedSettingsData = advancedSettingsData;
            foreach (AdvancedSettingsData d in advancedSettingsData)
            {
                object[] cells = new object[] { d.DeviceAddr, d.Name, d.Alias,
                    d, d, d, d, d };
                grid.Rows.Add(cells);
                // Each object's updates trigger a repaint; refresh copes with NewData being raised
                // off the UI thread.
                d.NewData += new EventHandler(device_NewData);
            }
        }

        private void device_NewData(object sender, EventArgs e)
        {
            refresh();
        }

        #endregion

        #region Code to avoid thread crash

        private void refresh()
        {
            try
            {
                // Off the UI thread, BeginInvoke queues this same method on the grid's thread,
                // where InvokeRequired is false and the else branch repaints. The caller does not
                // wait for the repaint.
                if (grid.InvokeRequired)
                {
                    GridRefreshDelegate refresh = new GridRefreshDelegate(this.refresh);
                    grid.BeginInvoke(refresh);
                }
                else
                {
                    grid.Refresh();
                }
            }
            catch
            {
                // Might happen if after "if" form is closed.
            }
        }

        #endregion

        #region Init

        private void initContextMenu()
        {
            // Lock and Unlock come first, then a separator and Reset, all as a submenu of the
            // password lock item.
            menuItemPasswordLock.DropDownItems.Add(menuItemLock);
            menuItemPasswordLock.DropDownItems.Add(menuItemUnlock);
            menuItemPasswordLock.DropDownItems.Add(new ToolStripSeparator());
            menuItemPasswordLock.DropDownItems.Add(menuItemReset);

            // The auto power save and pilot tone menu items reuse the bottom buttons' click
            // handlers, so menu and button do the same thing.
            menuItemAutoPowerSave.Click += new EventHandler(buttonSetAutoPowerSave_Click);
            menuItemPilotToneConfig.Click += new EventHandler(buttonSetErrorOnPilotToneFault_Click);
            menuItemSwitchConfig.Click += new EventHandler(menuItemSwitchConfig_Click);
            menuItemLock.Click += new EventHandler(menuItemLock_Click);
            menuItemUnlock.Click += new EventHandler(menuItemUnlock_Click);
            menuItemReset.Click += new EventHandler(menuItemReset_Click);

            menu.Items.Add(menuItemAutoPowerSave);
            menu.Items.Add(menuItemPilotToneConfig);
            menu.Items.Add(menuItemSwitchConfig);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(menuItemPasswordLock);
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
            // Every handler iterates grid.SelectedRows, which whole-row selection fills;
            // MultiSelect lets one action cover several devices.
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = true;

            grid.AllowUserToOrderColumns = true;
            grid.RowHeadersVisible = false;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToResizeColumns = true;

            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        private void initColumns()
        {
            // The five settings columns use custom column types held in DataGridViewTextBoxColumn
            // fields. The sort handler identifies columns by these references.
            cnDeviceAddr = new DataGridViewTextBoxColumn();
            cnDevice = new DataGridViewTextBoxColumn();
            cnDeviceName = new DataGridViewTextBoxColumn();
            cnAutoPowerSave = new AdvancedSettingsGridViewAutoPowerSaveColumn();
            cnPilotTone = new AdvancedSettingsGridViewPilotToneColumn();
            cnSwitch1 = new AdvancedSettingsGridViewSwitch1Column();
            cnSwitch2 = new AdvancedSettingsGridViewSwitch2Column();
            cnPasswordLock = new AdvancedSettingsGridViewPasswordColumn();

            cnDeviceAddr.HeaderText = "ID";
            // In Fill mode FillWeight sets each column's share of the width, and MinimumWidth
            // matches it. The weights total 560, so ID gets 40/560 of the free width.
            cnDeviceAddr.FillWeight = 40;
            cnDeviceAddr.MinimumWidth = 40;

            cnDevice.HeaderText = "Device";
            cnDevice.FillWeight = 80;
            cnDevice.MinimumWidth = 80;

            cnDeviceName.HeaderText = "Name";
            cnDeviceName.FillWeight = 80;
            cnDeviceName.MinimumWidth = 80;

            cnAutoPowerSave.HeaderText = "Auto power save";
            cnAutoPowerSave.FillWeight = 80;
            cnAutoPowerSave.MinimumWidth = 80;

            cnPilotTone.HeaderText = "Error on pilot tone fault";
            cnPilotTone.FillWeight = 80;
            cnPilotTone.MinimumWidth = 80;

            cnSwitch1.HeaderText = "Switch 1";
            cnSwitch1.FillWeight = 60;
            cnSwitch1.MinimumWidth = 60;

            cnSwitch2.HeaderText = "Switch 2";
            cnSwitch2.FillWeight = 60;
            cnSwitch2.MinimumWidth = 60;

            cnPasswordLock.HeaderText = "Password lock";
            cnPasswordLock.FillWeight = 80;
            cnPasswordLock.MinimumWidth = 80;

            DataGridViewColumn[] columns = new DataGridViewColumn[]{cnDeviceAddr,
                                                              cnDevice,
                                                              cnDeviceName,
                                                              cnAutoPowerSave,
                                                              cnPilotTone,
                                                              cnSwitch1,
                                                              cnSwitch2,
                                                              cnPasswordLock};
            foreach (DataGridViewColumn d in columns)
            {
                // All columns are read-only; values change only through the dialogs.
                d.ReadOnly = true;
                d.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                d.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            // AddRange keeps the array order, and initData's cell order depends on it.
            grid.Columns.AddRange(columns);
        }

        #endregion

        #region Context menu functions

        private void buttonSetAutoPowerSave_Click(object sender, EventArgs e)
        {
            // With nothing selected there is no current value to show, so the handler returns
            // without opening the dialog.
            if (grid.SelectedRows.Count == 0)
            {
                return;
            }
            // -1 marks a mixed or unknown value for the dialog. The first selected row supplies
            // the start value, and any row with a different time turns it into -1; times 30, 30,
            // 60 give -1, while 30, 30 give 30.
            int currentValue = -1;
            AdvancedSettingsData d;
            d = grid.SelectedRows[0].Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
            if (d != null)
            {
                currentValue = d.GetAutoPowerSaveTime();
            }
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                d = row.Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
                if (d != null)
                {
                    if (d.GetAutoPowerSaveTime() != currentValue)
                    {
                        currentValue = -1;
                    }
                }
            }
            // The dialog receives the shared value or -1; only on OK is its time written to every
            // selected device.
            AutoPowerSaveDialog form = new AutoPowerSaveDialog(currentValue);
            if (form.ShowDialog() == DialogResult.OK)
            {
                int newValue = form.GetTime();
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    d = row.Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
                    if (d != null)
                    {
                        d.SetAutoPowerSaveTime(newValue);
                    }
                }
            }
            // Repaints whether or not the dialog was confirmed, so cells drawn from the objects
            // show their current values.
            grid.Refresh();
        }

        private void buttonSetErrorOnPilotToneFault_Click(object sender, EventArgs e)
        {
            if (grid.SelectedRows.Count == 0)
            {
                return;
            }
            bool currentBool = false;
            // The state reflects the first selected row, and any row that differs from that first
            // value makes it Indeterminate; true, true, false gives Indeterminate.
            CheckState currentValue = CheckState.Unchecked;
            AdvancedSettingsData d;
            // Reading from the auto power save column works here because every settings column
            // holds the same object.
            d = grid.SelectedRows[0].Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
            if (d != null)
            {
                currentBool = d.GetErrorOnPilotToneFault();
                if (currentBool)
                {
                    currentValue = CheckState.Checked;
                }
            }
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                d = row.Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
                if (d != null)
                {
                    if (d.GetErrorOnPilotToneFault() != currentBool)
                    {
                        currentValue = CheckState.Indeterminate;
                    }
                }
            }
            PilotToneDialog form = new PilotToneDialog(currentValue);
            if (form.ShowDialog() == DialogResult.OK)
            {
                // One bool is written to all selected devices, so an Indeterminate start is
                // replaced by the dialog's choice.
                bool newValue = form.PilotToneError;
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    d = row.Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
                    if (d != null)
                    {
                        d.SetErrorOnPilotToneFault(newValue);
                    }
                }
            }
            grid.Refresh();
        }

        private void menuItemSwitchConfig_Click(object sender, EventArgs e)
        {
            if (grid.SelectedRows.Count == 0)
            {
                return;
            }

            // Each switch has a close and an open action, each made of a command and a parameter;
            // zero stays the start value if the first cell holds no object.
            int sw1CloseCmd = 0;
            int sw1CloseParam = 0;
            int sw1OpenCmd = 0;
            int sw1OpenParam = 0;
            int sw2CloseCmd = 0;
            int sw2CloseParam = 0;
            int sw2OpenCmd = 0;
            int sw2OpenParam = 0;
            AdvancedSettingsData d;
            d = grid.SelectedRows[0].Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
            if (d != null)
            {
                d.GetSwitch1Config(ref sw1CloseCmd, ref sw1CloseParam, ref sw1OpenCmd, ref sw1OpenParam);
                d.GetSwitch2Config(ref sw2CloseCmd, ref sw2CloseParam, ref sw2OpenCmd, ref sw2OpenParam);
            }

            bool switch2Available = false;

            // Each close or open pair is compared on its own. If either number differs from the
            // running value, both become -1, marking only that action as mixed. Two devices with
            // switch 1 close 2/5 and 2/7 give -1/-1 for switch 1 close, while the other actions
            // keep their shared values.
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                // These locals are reset for every row, so a row with no object cannot carry over
                // the previous row's numbers.
                int s1c = 0;
                int s1cp = 0;
                int s1o = 0;
                int s1op = 0;
                int s2c = 0;
                int s2cp = 0;
                int s2o = 0;
                int s2op = 0;

                d = row.Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
                if (d != null)
                {
                    d.GetSwitch1Config(ref s1c, ref s1cp, ref s1o, ref s1op);
                    d.GetSwitch2Config(ref s2c, ref s2cp, ref s2o, ref s2op);
                    // Switch 2 is offered in the dialog if any selected device has it.
                    if (d.Switch2Available)
                    {
                        switch2Available = true;
                    }
                    if (sw1CloseCmd != s1c || sw1CloseParam != s1cp)
                    {
                        sw1CloseCmd = -1;
                        sw1CloseParam = -1;
                    }
                    if (sw1OpenCmd != s1o || sw1OpenParam != s1op)
                    {
                        sw1OpenCmd = -1;
                        sw1OpenParam = -1;
                    }
                    if (sw2CloseCmd != s2c || sw2CloseParam != s2cp)
                    {
                        sw2CloseCmd = -1;
                        sw2CloseParam = -1;
                    }
                    if (sw2OpenCmd != s2o || sw2OpenParam != s2op)
                    {
                        sw2OpenCmd = -1;
                        sw2OpenParam = -1;
                    }
                }
            }

            SwitchConfigurationDialog form = new SwitchConfigurationDialog(switch2Available,
                sw1CloseCmd, sw1CloseParam, sw1OpenCmd, sw1OpenParam,
                sw2CloseCmd, sw2CloseParam, sw2OpenCmd, sw2OpenParam);
            if (form.ShowDialog() == DialogResult.OK)
            {
                // On OK both switch configurations from the dialog are written to every selected
                // device.
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    d = row.Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
                    if (d != null)
                    {
                        d.SetSwitch1Config(form.Sw1Close.Command, form.Sw1Close.Value,
                                            form.Sw1Open.Command, form.Sw1Open.Value);
                        d.SetSwitch2Config(form.Sw2Close.Command, form.Sw2Close.Value,
                                            form.Sw2Open.Command, form.Sw2Open.Value);
                    }
                }
            }
            grid.Refresh();
        }

        #region Password lock

        /// <summary>
        /// There is no empty-selection check here; with no rows the loop does nothing. The dialog's
        /// password goes to each selected device, and after each device the lock status of all
        /// selected rows is read back.
        /// </summary>
        private void menuItemUnlock_Click(object sender, EventArgs e)
        {
            PasswordUnlockDialog passwordDialog = new PasswordUnlockDialog();
            if (passwordDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    AdvancedSettingsData d = row.Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
                    if (d != null)
                    {
                        d.DeletePasswordLock(passwordDialog.PasswordString);
                        readPasswordLockStatus();
                    }
                }
            }
            grid.Refresh();
        }

        /// <summary>
        /// Sets the same password and preset-loading flag on every selected device, reading the
        /// lock status back the same way as unlock.
        /// </summary>
        private void menuItemLock_Click(object sender, EventArgs e)
        {
            PasswordLockDialog passwordDialog = new PasswordLockDialog();
            if (passwordDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    AdvancedSettingsData d = row.Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
                    if (d != null)
                    {
                        d.SetPasswordLock(passwordDialog.PasswordString, passwordDialog.AllowUserPresetLoading);
                        readPasswordLockStatus();
                    }
                }
            }
            grid.Refresh();
        }

        /// <summary>
        /// Reset asks for no password. Every selected device is reset, then a second dialog is
        /// shown modally with its result ignored. Only after it closes is the lock status read,
        /// once for all selected rows.
        /// </summary>
        private void menuItemReset_Click(object sender, EventArgs e)
        {
            PasswordResetDialog resetDialog = new PasswordResetDialog();
            if (resetDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    AdvancedSettingsData d = row.Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
                    if (d != null)
                    {
                        d.ResetPasswordLock();
                    }
                }
                PasswordResetContinueDialog resetContinueDialog = new PasswordResetContinueDialog();
                resetContinueDialog.ShowDialog();
                readPasswordLockStatus();
            }
            grid.Refresh();
        }

        /// <summary>
        /// Asks each selected device to read its lock status again; the caller's grid repaint then
        /// shows the result.
        /// </summary>
        private void readPasswordLockStatus()
        {
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                AdvancedSettingsData d = row.Cells[cnAutoPowerSave.Index].Value as AdvancedSettingsData;
                if (d != null)
                {
                    d.ReadPasswordLockStatus();
                }
            }
        }

        #endregion // Password lock

        #endregion // Context menu functions

        #endregion // Private functions

        #region IDispose implementation

        /// <summary>
        /// Removes the handler from every object, so later NewData events no longer call refresh on
        /// this form. Removing a newly created delegate works because delegates with the same
        /// target and method are equal.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            foreach (AdvancedSettingsData d in this.advancedSettingsData)
                d.NewData -= new EventHandler(device_NewData);
            base.OnFormClosed(e);
        }

        /// <summary>
        /// components is disposed only when disposing is true and the field is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Auto-generated code

        /// <summary>
        /// Designer layout: the buttons sit in Panel2 of a horizontal split with Panel2 fixed, so
        /// resizing grows only the grid panel. Both setting buttons start disabled until
        /// enableControls runs. The Close button is the form's CancelButton with
        /// DialogResult.Cancel, so Escape or Close ends ShowDialog, and the Load handler is wired
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.split = new System.Windows.Forms.SplitContainer();
            this.buttonSetErrorOnPilotToneFault = new System.Windows.Forms.Button();
            this.buttonSetAutoPowerSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.split)).BeginInit();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            this.SuspendLayout();
            // 
            // split
            // 
            this.split.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.split.Dock = System.Windows.Forms.DockStyle.Fill;
            this.split.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.split.Location = new System.Drawing.Point(0, 0);
            this.split.Name = "split";
            this.split.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // split.Panel2
            // 
            this.split.Panel2.Controls.Add(this.buttonSetErrorOnPilotToneFault);
            this.split.Panel2.Controls.Add(this.buttonSetAutoPowerSave);
            this.split.Panel2.Controls.Add(this.buttonCancel);
            this.split.Size = new System.Drawing.Size(994, 492);
            this.split.SplitterDistance = 424;
            this.split.TabIndex = 0;
            // 
            // buttonSetErrorOnPilotToneFault
            // 
            this.buttonSetErrorOnPilotToneFault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSetErrorOnPilotToneFault.Enabled = false;
            this.buttonSetErrorOnPilotToneFault.Location = new System.Drawing.Point(137, 27);
            this.buttonSetErrorOnPilotToneFault.Name = "buttonSetErrorOnPilotToneFault";
            this.buttonSetErrorOnPilotToneFault.Size = new System.Drawing.Size(121, 23);
            this.buttonSetErrorOnPilotToneFault.TabIndex = 3;
            this.buttonSetErrorOnPilotToneFault.Text = "Set pilot tone config";
            this.buttonSetErrorOnPilotToneFault.UseVisualStyleBackColor = true;
            this.buttonSetErrorOnPilotToneFault.Click += new System.EventHandler(this.buttonSetErrorOnPilotToneFault_Click);
            // 
            // buttonSetAutoPowerSave
            // 
            this.buttonSetAutoPowerSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSetAutoPowerSave.Enabled = false;
            this.buttonSetAutoPowerSave.Location = new System.Drawing.Point(10, 27);
            this.buttonSetAutoPowerSave.Name = "buttonSetAutoPowerSave";
            this.buttonSetAutoPowerSave.Size = new System.Drawing.Size(121, 23);
            this.buttonSetAutoPowerSave.TabIndex = 2;
            this.buttonSetAutoPowerSave.Text = "Set auto power save";
            this.buttonSetAutoPowerSave.UseVisualStyleBackColor = true;
            this.buttonSetAutoPowerSave.Click += new System.EventHandler(this.buttonSetAutoPowerSave_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(905, 27);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = "Close";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // AdvancedSettingsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(994, 492);
            this.Controls.Add(this.split);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedSettingsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Advanced device settings";
            this.Load += new System.EventHandler(this.AdvancedSettingsDialog_Load);
            this.split.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.split)).EndInit();
            this.split.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion // IDispose implementation
    }
}
