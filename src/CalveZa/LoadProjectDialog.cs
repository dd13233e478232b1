/*
 * Shows a loaded project's devices in a grid and lets the user pick which devices and which parts
 * of the project (layout, DSP settings, speaker presets) to load. On OK it hands the selected
 * devices back to the project through ReplaceDeviceDataList. The Load handler builds the grid.
 * After that, each selection change, and each tick on the layout, DSP or speaker box, reruns the
 * OK-button rule; selection changes also refresh the count label and the load-all box. A
 * right-click on a single selected row offers an address change, which rewrites that device and
 * the group, stack and channel view entries it searches that pointed at the old address. The
 * caller reads the three Load properties after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Calderix.GUI;
using CalveZa.ChannelList;

namespace CalveZa
{
    /// <summary>
    /// Lists the project's devices for selection and writes the chosen subset back to the project
    /// when it closes with OK.
    /// </summary>
    public class LoadProjectDialog : Form
    {
        /// <summary>
        /// The project whose devices fill the grid, whose group, stack and channel data are
        /// rewritten on an address change, and whose device list is replaced on OK.
        /// </summary>
        private LoadFileBase project;
        /// <summary>
        /// Created in the Load handler rather than in InitializeComponent, so it is null until the
        /// form loads.
        /// </summary>
        private DataGridView grid;
        /// <summary>
        /// Source of the captions and menu text, looked up by number; it is also passed on to
        /// ChangeDeviceAddr.
        /// </summary>
        private Dict dict;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Shown on right-click when exactly one row is selected; it holds the address-change item.
        /// </summary>
        private ContextMenuStrip contextMenuSingleSelect = new ContextMenuStrip();
        /// <summary>
        /// Shown on right-click when more than one row is selected.
        /// </summary>
        private ContextMenuStrip contextMenuMultiSelect = new ContextMenuStrip();
        private CheckBox checkBoxLoadLayout;
        private CheckBox checkBoxLoadData;
        private Button buttonOk;
        private Button buttonCancel;
        private CheckBox checkBoxLoadSpeaker;
        private SplitContainer split;
        private Label labelCount;
        private CheckBox checkBoxLoadAll;
        /// <summary>
        /// Id column; its cells hold the LoadedDeviceData object itself, which the sort, the
        /// address change and the FormClosed handler read back out of the cell.
        /// </summary>
        private DataGridViewTextBoxColumn cnId = new DataGridViewTextBoxColumn();
        private DataGridViewTextBoxColumn cnDevice = new DataGridViewTextBoxColumn();
        private DataGridViewTextBoxColumn cnName = new DataGridViewTextBoxColumn();

        /// <summary>
        /// InitializeComponent must run first, because it creates the boxes and buttons whose Text
        /// is replaced here; the grid is not built until the Load event.
        /// </summary>
        internal LoadProjectDialog(LoadFileBase project, Dict dict)
        {
            InitializeComponent();

            this.project = project;
            this.dict = dict;

            // Texts from dict replace the fixed English captions the designer set.
            this.Text = dict.Get(168);
            this.checkBoxLoadLayout.Text = dict.Get(169);
            this.checkBoxLoadData.Text = dict.Get(170);
            this.checkBoxLoadSpeaker.Text = dict.Get(171);
            this.buttonOk.Text = dict.Get(86);
            this.buttonCancel.Text = dict.Get(87);

            this.checkBoxLoadAll.Text = dict.Get(293);
            // Lines the load-all box up with the OK button above it.
            this.checkBoxLoadAll.Left = this.buttonOk.Left;
        }

        /// <summary>
        /// Read by the caller after the dialog closes to decide which parts of the project to load.
        /// </summary>
        public bool LoadLayout
        {
            get { return this.checkBoxLoadLayout.Checked; }
        }

        /// <summary>
        /// True when the DSP settings box is ticked; the designer leaves it unticked.
        /// </summary>
        public bool LoadData
        {
            get { return this.checkBoxLoadData.Checked; }
        }

        /// <summary>
        /// True when the speaker presets box is ticked; it starts unticked, and OK accepts it only
        /// together with the layout box.
        /// </summary>
        public bool LoadSpeaker
        {
            get { return this.checkBoxLoadSpeaker.Checked; }
        }

        private void LoadProjectOptions_Load(object sender, EventArgs e)
        {
            // The grid fills the top panel of the split; the bottom panel, whose size is fixed,
            // holds the boxes, the count label and the buttons.
            this.grid = new DataGridView();
            this.grid.Dock = DockStyle.Fill;
            this.grid.Parent = this.split.Panel1;

            // Order matters. initGrid attaches the sort and selection handlers, initColumns must
            // add the columns before initData can add rows, and rows selected in initData fire
            // SelectionChanged, which sets the OK button.
            this.initGrid();
            this.initColumns();
            this.initData();
            // Sets the label and the load-all box once directly, even if no row selection fired
            // SelectionChanged.
            this.updateLabelCount();
        }

        /// <summary>
        /// Adds one row per project device in project order; the three values land in the Id,
        /// Device and Name columns in that order, matching the column order set by initColumns.
        /// </summary>
        private void initData()
        {
            foreach (LoadedDeviceData data in this.project.Devices)
            {
                object[] rowValues = new object[] {
                    data, // device id and type
                    CalderixDeviceInformation.Instance.GetDeviceName(data.DeviceClass), // device type
                    data.Alias // device name
                };

                // Add returns the new row's index, which is used to select that same row.
                int index = this.grid.Rows.Add(rowValues);
                // Every device starts selected, which matches the initially ticked load-all box.
                this.grid.Rows[index].Selected = true;
            }
        }

        /// <summary>
        /// Users may select several rows and reorder or resize columns, but cannot add, delete or
        /// resize rows, so they change only which devices are selected, not which are listed.
        /// </summary>
        private void initGrid()
        {
            this.grid.AutoSize = false; // the Fill dock sizes it; auto-sized, Mono repaints it without end
            this.grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            this.grid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            this.grid.Dock = DockStyle.Fill;
            this.grid.AllowDrop = false;
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.BackgroundColor = System.Drawing.SystemColors.Window;

            // FullRowSelect makes a click select whole rows, and SelectedRows drives the OK check,
            // the count label and the final device list.
            this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grid.MultiSelect = true;
            this.grid.AllowUserToOrderColumns = true;
            this.grid.RowHeadersVisible = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.AllowUserToResizeColumns = true;
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            this.grid.SortCompare += new DataGridViewSortCompareEventHandler(this.grid_SortCompare);

            // The menus are filled before the click handler that shows them is attached.
            this.initContextMenuSingleSelect();
            this.initContextMenuMultiSelect();
            this.grid.MouseClick += new MouseEventHandler(this.grid_MouseClick);
            this.grid.SelectionChanged +=new EventHandler(grid_SelectionChanged);
        }

        /// <summary>
        /// Runs on every selection change, including those caused by SelectAll, ClearSelection and
        /// the row selection in initData.
        /// </summary>
        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            this.buttonOkCheck();
            this.updateLabelCount();
        }

        /// <summary>
        /// OK needs at least one selected row and at least one of layout or DSP settings, and
        /// speaker presets are accepted only together with layout. Enabled: layout; layout+DSP; all
        /// three; DSP only; layout+speaker. Disabled: nothing ticked, speaker only, DSP+speaker.
        /// </summary>
        private void buttonOkCheck()
        {
            // With no selected row OK is disabled whatever the boxes say; otherwise each accepted
            // combination returns early, and anything else falls through to the disable below.
            if (this.grid.SelectedRows.Count > 0)
            {
                if (checkBoxLoadLayout.Checked &&
                    !checkBoxLoadData.Checked &&
                    !checkBoxLoadSpeaker.Checked)
                {
                    this.buttonOk.Enabled = true;
                    return;
                }
                if (checkBoxLoadLayout.Checked &&
                    checkBoxLoadData.Checked &&
                    !checkBoxLoadSpeaker.Checked)
                {
                    this.buttonOk.Enabled = true;
                    return;
                }
                if (checkBoxLoadLayout.Checked &&
                    checkBoxLoadData.Checked &&
                    checkBoxLoadSpeaker.Checked)
                {
                    this.buttonOk.Enabled = true;
                    return;
                }
                if (!checkBoxLoadLayout.Checked &&
                    checkBoxLoadData.Checked &&
                    !checkBoxLoadSpeaker.Checked)
                {
                    this.buttonOk.Enabled = true;
                    return;
                }
                if (checkBoxLoadLayout.Checked &&
                    !checkBoxLoadData.Checked &&
                    checkBoxLoadSpeaker.Checked)
                {
                    this.buttonOk.Enabled = true;
                    return;
                }

                this.buttonOk.Enabled = false;
                return;
            }
            this.buttonOk.Enabled = false;
        }

        private void grid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            // The Id cell holds the device object itself, so it is ordered by numeric address
            // instead of by text; other columns keep the default comparison.
            if (e.Column == this.cnId)
            {
                LoadedDeviceData deviceA = e.CellValue1 as LoadedDeviceData;
                LoadedDeviceData deviceB = e.CellValue2 as LoadedDeviceData;

                // If either cell is not a device, Handled stays false and the grid falls back to
                // its default comparison of the two values.
                if (deviceA != null && deviceB != null)
                {
                    // Only the sign of the difference matters. Addresses 3 and 10 give -7, so 3
                    // sorts first.
                    e.SortResult = deviceA.DeviceAddr - deviceB.DeviceAddr;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// One selected row gets the single-row menu and several get the multi-row menu; with no
        /// selection a right-click shows nothing.
        /// </summary>
        private void grid_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (this.grid.SelectedRows.Count == 1)
                {
                    this.contextMenuSingleSelect.Show(this.grid, e.Location);
                }
                else if (this.grid.SelectedRows.Count > 1)
                {
                    this.contextMenuMultiSelect.Show(this.grid, e.Location);
                }
            }
        }

        private void initContextMenuMultiSelect()
        {
        }

        /// <summary>
        /// Builds the single-row menu's one item, which opens the address-change dialog for the
        /// selected device.
        /// </summary>
        private void initContextMenuSingleSelect()
        {
            // item0 is declared as ToolStripItem, so it is cast back to ToolStripMenuItem to
            // attach the Click handler.
            ToolStripItem item0 = new ToolStripMenuItem(this.dict.Get(129)); // Change Calderix-Net Id
            ((ToolStripMenuItem)item0).Click += new EventHandler(this.menuItemCalteZaId_Click);
            this.contextMenuSingleSelect.Items.Add(item0);
        }

        private void menuItemRemove_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in this.grid.SelectedRows)
            {
                this.grid.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Collects the addresses of the listed rows, offers the free ones plus the current one in
        /// ChangeDeviceAddr, and on OK moves the device and its project references to the chosen
        /// address; Cancel changes nothing.
        /// </summary>
        private void menuItemCalteZaId_Click(object sender, EventArgs e)
        {
            List<int> availableAddrs = new List<int>();
            List<int> usedAddrs = new List<int>();
            LoadedDeviceData oldDevice = null;

            // Get Address of selected device
            foreach (DataGridViewRow row in this.grid.SelectedRows)
            {
                // The menu is only offered when exactly one row is selected, so this loop yields
                // that row's device.
                oldDevice = row.Cells[this.cnId.Index].Value as LoadedDeviceData;
            }
            // Nothing happens if no row is selected or the selected row's Id cell holds no device.
            if (oldDevice == null)
                return;

            // Get all unused device addresses that can be swapped
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                // Used addresses come from all grid rows, selected or not, so an unselected
                // device's address is still withheld.
                LoadedDeviceData d = row.Cells[this.cnId.Index].Value as LoadedDeviceData;
                if (d != null)
                    usedAddrs.Add(d.DeviceAddr);
            }

            // Offers 1 to 254, skipping addresses held by listed devices but keeping the device's
            // own. With devices at 1, 2 and 5 and device 2 selected, the list is 2, 3, 4, 6, ...
            // 254. A new address therefore never collides with another listed device.
            for (int i = 1; i < 255; i++)
            {
                if (!usedAddrs.Contains(i) || i == oldDevice.DeviceAddr)
                    availableAddrs.Add(i);
            }

            // NewDeviceAddr is read only after the dialog returns OK.
            ChangeDeviceAddr dialog = new ChangeDeviceAddr(availableAddrs, oldDevice.DeviceAddr, dict);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Choosing the current address is allowed, since it is in the offered list; the
                // steps below then get the same value as old and new address.
                int newDeviceAddr = dialog.NewDeviceAddr;

                // Must run before SetNewDeviceAddr, because oldDevice.DeviceAddr still has to hold
                // the old address when it is read here.
                this.replaceDeviceAddr(oldDevice.DeviceAddr, newDeviceAddr);

                // Set new device address
                oldDevice.SetNewDeviceAddr(newDeviceAddr);
                // The row's Id cell holds the same object that was just changed, so a redraw is
                // enough to show the new address.
                this.grid.Refresh();
            }
        }

        /// <summary>
        /// Rewrites every project reference to the old address so groups, stacks and channel views
        /// follow the device to its new address.
        /// </summary>
        private void replaceDeviceAddr(int oldDeviceAddr, int newDeviceAddr)
        {
            // Each pass matches entries by the old address and calls ChangeId on them; entries of
            // other devices are left alone.
            this.replaceDeviceAddrGroupData(oldDeviceAddr, newDeviceAddr);
            this.replaceDeviceAddrStackData(oldDeviceAddr, newDeviceAddr);
            this.replaceDeviceAddrSpeakerGroups(oldDeviceAddr, newDeviceAddr);
            this.replaceDeviceAddrChannelGroups(oldDeviceAddr, newDeviceAddr);
        }

        private void replaceDeviceAddrGroupData(int oldDeviceAddr, int newDeviceAddr)
        {
            // Preset and mute groups are only searched inside custom groups, while volume groups
            // are searched at the top level. A project without groups has no list.
            if (this.project.GroupData == null)
                return;
            foreach (GroupData data in this.project.GroupData)
            {
                // A custom group holds further groups in Elements, and only that one level of
                // nesting is searched.
                if (data is CustomGroupData)
                {
                    foreach (GroupData gr in (data as CustomGroupData).Elements)
                    {
                        if (gr is PresetGroupData)
                        {
                            foreach (GroupFunctionData d in (gr as PresetGroupData).Functions)
                            {
                                if (d.DeviceAddr == oldDeviceAddr)
                                    d.ChangeId(newDeviceAddr);
                            }
                        }
                        if (gr is MuteGroupData)
                        {
                            foreach (GroupFunctionData d in (gr as MuteGroupData).Functions)
                            {
                                if (d.DeviceAddr == oldDeviceAddr)
                                    d.ChangeId(newDeviceAddr);
                            }
                        }
                    }
                }
                if (data is VolumeGroupData)
                {
                    foreach (GroupFunctionData d in (data as VolumeGroupData).Functions)
                    {
                        if (d.DeviceAddr == oldDeviceAddr)
                            d.ChangeId(newDeviceAddr);
                    }
                }
            }
        }

        private void replaceDeviceAddrStackData(int oldDeviceAddr, int newDeviceAddr)
        {
            // Stack data and the channel config lists may be null and are skipped when absent.
            if (this.project.StackData != null)
            {
                // Each stack config holds a list of combined speakers whose Id is compared with
                // the device address.
                foreach (Calderix.GUI.SpeakerCombineEventArgs cfg in this.project.StackData)
                {
                    foreach (Calderix.SpeakerArray.CombinedSpeaker sp in cfg.List)
                    {
                        if (sp.Id == oldDeviceAddr)
                            sp.ChangeId(newDeviceAddr);
                    }
                }
            }
        }

        private void replaceDeviceAddrSpeakerGroups(int oldDeviceAddr, int newDeviceAddr)
        {
            foreach (DeviceChannelGroup gr in this.project.SpeakerGroups)
            {
                // The group and each of its channels are checked separately, because a group's
                // channels may belong to other devices.
                if (gr.Device == oldDeviceAddr)
                    gr.ChangeId(newDeviceAddr);

                foreach (DeviceChannel ch in gr.GroupList)
                {
                    if (ch.Device == oldDeviceAddr)
                        ch.ChangeId(newDeviceAddr);
                }
            }
        }

        private void replaceDeviceAddrChannelGroups(int oldDeviceAddr, int newDeviceAddr)
        {
            // ChannelConfigList and InputChannelConfigList are separate lists, and each is checked
            // for null on its own.
            if (this.project.ChannelConfigList != null)
            {
                foreach (ChannelViewGroupConfig cfg in this.project.ChannelConfigList)
                {
                    if (cfg.DeviceAddr == oldDeviceAddr)
                        cfg.ChangeId(newDeviceAddr);
                }
            }
            if (this.project.InputChannelConfigList != null)
            {
                foreach (ChannelViewGroupConfig cfg in this.project.InputChannelConfigList)
                {
                    if (cfg.DeviceAddr == oldDeviceAddr)
                        cfg.ChangeId(newDeviceAddr);
                }
            }
        }

        /// <summary>
        /// Fill weights 20, 80 and 80 give the Id column a ninth of the width; on a 700-pixel grid
        /// that is about 78, 311 and 311 pixels, and no column shrinks below its minimum of 20, 80
        /// or 80 pixels.
        /// </summary>
        private void initColumns()
        {
            // Headers are fixed English text, unlike the captions taken from dict.
            this.cnId.HeaderText = "Id";
            this.cnId.FillWeight = 20;
            this.cnId.MinimumWidth = 20;
            this.cnDevice.HeaderText = "Device";
            this.cnDevice.FillWeight = 80;
            this.cnDevice.MinimumWidth = 80;
            this.cnName.HeaderText = "Name";
            this.cnName.FillWeight = 80;
            this.cnName.MinimumWidth = 80;

            DataGridViewColumn[] columns = new DataGridViewColumn[] { this.cnId, this.cnDevice, this.cnName };

            foreach (DataGridViewColumn column in columns)
            {
                // Read-only cells keep the device object in the Id cell from being replaced by
                // typed text.
                column.ReadOnly = true;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            // AddRange keeps this order, which the value arrays built in initData rely on.
            this.grid.Columns.AddRange(columns);
        }

        private void LoadProjectDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // On OK the project's device list is replaced by the selected rows only, so unselected
            // devices are dropped from the load. Cancel leaves the project as it was.
            if (this.DialogResult == DialogResult.OK)
            {
                List<LoadedDeviceData> selected = new List<LoadedDeviceData>();
                foreach(DataGridViewRow row in this.grid.SelectedRows)
                {
                    // Cells that hold no device are skipped, so the list passed on holds only
                    // LoadedDeviceData objects.
                    LoadedDeviceData d = row.Cells[this.cnId.Index].Value as LoadedDeviceData;
                    if (d != null)
                        selected.Add(d);
                }
                // A device whose address was changed in this dialog goes back as the same object,
                // already carrying its new address.
                this.project.ReplaceDeviceDataList(selected);
            }
        }

        private void updateLabelCount()
        {
            // Shows the selected and total row counts, for example 3 and 5. With no devices both
            // are 0, so the load-all box ends up ticked while OK stays disabled.
            this.labelCount.Text = string.Format(this.dict.Get(292), grid.SelectedRows.Count, grid.Rows.Count);
            // Detach the handler while syncing the box to the selection; otherwise setting Checked
            // would run SelectAll or ClearSelection and wipe out a partial selection the user just
            // made.
            this.checkBoxLoadAll.CheckedChanged -= new EventHandler(checkBoxLoadAll_CheckedChanged);
            // Checked becomes true only when every row is selected; with 4 of 5 rows selected it
            // is cleared while the 4 rows stay selected.
            this.checkBoxLoadAll.Checked = this.grid.SelectedRows.Count == this.grid.Rows.Count;
            this.checkBoxLoadAll.CheckedChanged += new EventHandler(checkBoxLoadAll_CheckedChanged);
        }

        /// <summary>
        /// The designer ticks the box before it attaches this handler, so that first tick selects
        /// nothing; initData selects the rows itself.
        /// </summary>
        private void checkBoxLoadAll_CheckedChanged(object sender, EventArgs e)
        {
            // Selecting or clearing fires SelectionChanged, which updates the OK button and the
            // count label.
            if (this.checkBoxLoadAll.Checked)
                this.grid.SelectAll();
            else
                this.grid.ClearSelection();
        }

        /// <summary>
        /// The OK rule depends on the three load boxes as well as on the selection, so each box
        /// reruns it when toggled.
        /// </summary>
        private void checkBoxLoadLayout_CheckedChanged(object sender, EventArgs e)
        {
            this.buttonOkCheck();
        }

        /// <summary>
        /// Same check as for the layout box.
        /// </summary>
        private void checkBoxLoadData_CheckedChanged(object sender, EventArgs e)
        {
            this.buttonOkCheck();
        }

        /// <summary>
        /// Speaker presets alone keep OK disabled; the check enables it only when layout is ticked
        /// too.
        /// </summary>
        private void checkBoxLoadSpeaker_CheckedChanged(object sender, EventArgs e)
        {
            this.buttonOkCheck();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Disposes the designer's component container, when there is one, before the base form
        /// releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the bottom panel's boxes, count label and buttons, plus the form; the layout box
        /// and the load-all box start ticked. OK and Cancel are the form's accept and cancel
        /// buttons and set DialogResult, which the FormClosed handler checks. The grid itself is
        /// not created here.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxLoadLayout = new System.Windows.Forms.CheckBox();
            this.checkBoxLoadData = new System.Windows.Forms.CheckBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxLoadSpeaker = new System.Windows.Forms.CheckBox();
            this.split = new System.Windows.Forms.SplitContainer();
            this.checkBoxLoadAll = new System.Windows.Forms.CheckBox();
            this.labelCount = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.split)).BeginInit();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxLoadLayout
            // 
            this.checkBoxLoadLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxLoadLayout.AutoSize = true;
            this.checkBoxLoadLayout.Checked = true;
            this.checkBoxLoadLayout.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxLoadLayout.Location = new System.Drawing.Point(11, 40);
            this.checkBoxLoadLayout.Name = "checkBoxLoadLayout";
            this.checkBoxLoadLayout.Size = new System.Drawing.Size(177, 17);
            this.checkBoxLoadLayout.TabIndex = 0;
            this.checkBoxLoadLayout.Text = "Load project devices and layout";
            this.checkBoxLoadLayout.UseVisualStyleBackColor = true;
            this.checkBoxLoadLayout.CheckedChanged += new System.EventHandler(this.checkBoxLoadLayout_CheckedChanged);
            // 
            // checkBoxLoadData
            // 
            this.checkBoxLoadData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxLoadData.AutoSize = true;
            this.checkBoxLoadData.Location = new System.Drawing.Point(11, 63);
            this.checkBoxLoadData.Name = "checkBoxLoadData";
            this.checkBoxLoadData.Size = new System.Drawing.Size(149, 17);
            this.checkBoxLoadData.TabIndex = 1;
            this.checkBoxLoadData.Text = "Load project DSP settings";
            this.checkBoxLoadData.UseVisualStyleBackColor = true;
            this.checkBoxLoadData.CheckedChanged += new System.EventHandler(this.checkBoxLoadData_CheckedChanged);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(602, 80);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(683, 80);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // checkBoxLoadSpeaker
            // 
            this.checkBoxLoadSpeaker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxLoadSpeaker.AutoSize = true;
            this.checkBoxLoadSpeaker.Location = new System.Drawing.Point(11, 86);
            this.checkBoxLoadSpeaker.Name = "checkBoxLoadSpeaker";
            this.checkBoxLoadSpeaker.Size = new System.Drawing.Size(187, 17);
            this.checkBoxLoadSpeaker.TabIndex = 4;
            this.checkBoxLoadSpeaker.Text = "Load speaker presets (if available)";
            this.checkBoxLoadSpeaker.UseVisualStyleBackColor = true;
            this.checkBoxLoadSpeaker.CheckedChanged += new System.EventHandler(this.checkBoxLoadSpeaker_CheckedChanged);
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
            this.split.Panel2.Controls.Add(this.checkBoxLoadAll);
            this.split.Panel2.Controls.Add(this.buttonOk);
            this.split.Panel2.Controls.Add(this.buttonCancel);
            this.split.Panel2.Controls.Add(this.checkBoxLoadSpeaker);
            this.split.Panel2.Controls.Add(this.checkBoxLoadData);
            this.split.Panel2.Controls.Add(this.checkBoxLoadLayout);
            this.split.Panel2.Controls.Add(this.labelCount);
            this.split.Size = new System.Drawing.Size(771, 447);
            this.split.SplitterDistance = 327;
            this.split.TabIndex = 5;
            // 
            // checkBoxLoadAll
            // 
            this.checkBoxLoadAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxLoadAll.AutoSize = true;
            this.checkBoxLoadAll.Checked = true;
            this.checkBoxLoadAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxLoadAll.Location = new System.Drawing.Point(602, 57);
            this.checkBoxLoadAll.Name = "checkBoxLoadAll";
            this.checkBoxLoadAll.Size = new System.Drawing.Size(103, 17);
            this.checkBoxLoadAll.TabIndex = 10;
            this.checkBoxLoadAll.Text = "Load all devices";
            this.checkBoxLoadAll.UseVisualStyleBackColor = true;
            this.checkBoxLoadAll.CheckedChanged += new System.EventHandler(this.checkBoxLoadAll_CheckedChanged);
            // 
            // labelCount
            // 
            this.labelCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelCount.AutoSize = true;
            this.labelCount.Location = new System.Drawing.Point(331, 87);
            this.labelCount.Name = "labelCount";
            this.labelCount.Size = new System.Drawing.Size(13, 13);
            this.labelCount.TabIndex = 9;
            this.labelCount.Text = "0";
            // 
            // LoadProjectDialog
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(771, 447);
            this.Controls.Add(this.split);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(213, 134);
            this.Name = "LoadProjectDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Loading project ...";
            this.FormClosed +=new FormClosedEventHandler(LoadProjectDialog_FormClosed);
            this.Load += new System.EventHandler(this.LoadProjectOptions_Load);
            this.split.Panel2.ResumeLayout(false);
            this.split.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.split)).EndInit();
            this.split.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
