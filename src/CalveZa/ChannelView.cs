/*
 * Shows each device channel that has a CurrentSpeakerPresetName as one row of a sortable,
 * multi-select grid, next to a panel of control widgets bound to whichever rows are selected.
 * AddDevice builds the rows and subscribes to the data objects' NewData events, which only set
 * RefreshRequest; the owner then calls Refresh, which rebinds the widgets if the selection changed
 * and repaints. The context menu, tool buttons and bare letter keys all act on grid.SelectedRows,
 * mostly by opening dialogs for the affected devices or channels. Rows can be put into named
 * groups held in groups. Selecting one row of an active group selects all of that group's rows,
 * and group membership is saved and restored through the config methods.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.GUI;
using CalveZa.ChannelList;
using System.Xml;

namespace CalveZa
{
    public class ChannelView
    {
        /// <summary>
        /// Signature that gridAddRows uses to re-post itself to the grid's UI thread through
        /// BeginInvoke.
        /// </summary>
        private delegate void GridAddDelegate(object[] data);
        /// <summary>
        /// Starts true so the first Refresh binds the side widgets. updateGroupSelections sets it
        /// and changeConnectedData clears it, so widgets are rebound only after a selection change.
        /// </summary>
        bool selectionChanged = true;
        GfxLoader skin;
        Dict dict;
        /// <summary>
        /// Holds only the XML groups whose Widget was created; changeConnectedData rebinds each of
        /// them to the selected rows.
        /// </summary>
        private List<GroupFromXml> groupControls = new List<GroupFromXml>();
        /// <summary>
        /// Set to true by data events, group edits and selection changes; this class never reads or
        /// clears it, so that is left to whoever drives Refresh.
        /// </summary>
        public bool RefreshRequest = true;
        private SplitContainer channelViewSplit;
        /// <summary>
        /// Main context menu, opened by a right click in the grid or by the Apps key; the group
        /// chooser below is a separate menu, rebuilt on each C key press.
        /// </summary>
        private ContextMenuStrip menu = new ContextMenuStrip();
        private ContextMenuStrip menuGroupsStandalone = new ContextMenuStrip();
        /// <summary>
        /// Shared dictionary keyed by device address; the grid's address column, cell 3, supplies
        /// the key for deviceFromDeviceAddr.
        /// </summary>
        private ConcurrentDictionary<int, CalderixDevice> devices;
        private GuiPanel panel;
        private GuiWidget widgetTools;
        private GuiVolumeGroupWidget volume;
        private DataGridViewTextBoxColumn cnSpeaker;
        private DataGridViewTextBoxColumn cnChannelName;
        private DataGridViewTextBoxColumn cnChannelNumber;
        private DataGridViewTextBoxColumn cnDeviceAddr;
        private DataGridViewTextBoxColumn cnDevice;
        private DataGridViewTextBoxColumn cnDeviceName;
        private DataGridViewTextBoxColumn cnStatus;
        private DataGridViewTextBoxColumn cnDsp;
        private DataGridViewTextBoxColumn cnOutputLevel;
        private DataGridViewTextBoxColumn cnSignals;
        private DataGridViewTextBoxColumn cnGroup;
        /// <summary>
        /// Has no click handler of its own; updateGroupMenu rebuilds its drop-down each time the
        /// menu opens.
        /// </summary>
        private ToolStripMenuItem menuItemAssignToGroup;
        private ToolStripMenuItem menuItemRemoveFromGroup;
        private ToolStripMenuItem menuItemRenameGroup;
        private ChannelListGrid grid;
        /// <summary>
        /// Public field that Groups also returns. After removeUnusedGroups runs it holds only
        /// groups that at least one row uses.
        /// </summary>
        public List<ChannelViewGroup> groups = new List<ChannelViewGroup>();

        /// <summary>
        /// Builds the split layout, the grid and its columns, the context menu and the side
        /// widgets. Order matters: the dict field is assigned before initColumns and createGui read
        /// it, and skin is assigned before createGui loads images. The three group menu items are
        /// created from the dict parameter, before the field is set.
        /// </summary>
        public ChannelView(Form parent,
            ConcurrentDictionary<int, CalderixDevice> devices, Dict dict)
        {
            this.devices = devices;

            channelViewSplit = new SplitContainer();

            // Each letter shown by ToolStripMenuItemWithText matches a case in grid_KeyDown, so
            // the label doubles as a shortcut hint.
            menuItemAssignToGroup = new ToolStripMenuItemWithText(dict.Get(81), 'C');
            menuItemRemoveFromGroup = new ToolStripMenuItem(dict.Get(82));
            menuItemRenameGroup = new ToolStripMenuItemWithText(dict.Get(83), 'B');

            channelViewSplit.Dock = DockStyle.Fill;
            channelViewSplit.BorderStyle = BorderStyle.Fixed3D;
            // Panel2 keeps its width when the window resizes, so only the grid side grows or
            // shrinks.
            channelViewSplit.FixedPanel = FixedPanel.Panel2;
            channelViewSplit.Orientation = Orientation.Vertical;

            skin = new GfxLoader();
            this.dict = dict;

            grid = new ChannelListGrid();

            grid.Parent = channelViewSplit.Panel1;
            initGrid();
            initColumns();

            channelViewSplit.Parent = parent;
            // Gives the grid side all but 600 pixels of the parent's current width; for example, a
            // 1600-pixel parent leaves 1000 pixels for Panel1.
            channelViewSplit.SplitterDistance = parent.Width - 600;

            // Builds the widget panel inside Panel2; it needs skin and dict to be assigned
            // already.
            createGui(channelViewSplit.Panel2);

            grid.MouseClick += new MouseEventHandler(grid_MouseClick);
            menuItemRemoveFromGroup.Click += new EventHandler(menuItemRemoveFromGroup_Click);
            menuItemRenameGroup.Click += new EventHandler(menuItemRenameGroup_Click);

            // These locals exist only as menu entries. Their handlers are also reached from
            // grid_KeyDown and, for some of them, from the tool buttons in createToolsWidget.
            var menuItemSign = new ToolStripMenuItemWithText(dict.Get(175), 'S');
            var menuItemLight = new ToolStripMenuItem(dict.Get(272));
            var menuItemLightOn = new ToolStripMenuItemWithText(dict.Get(256), 'Y');
            var menuItemLightOff = new ToolStripMenuItemWithText(dict.Get(257), 'X');
            var menuItemLoadPreset = new ToolStripMenuItem(dict.Get(176));
            var menuItemSavePreset = new ToolStripMenuItem(dict.Get(177));
            var menuItemSpeakerList = new ToolStripMenuItem(dict.Get(178));
            var menuItemSpeakerDatabase = new ToolStripMenuItem(dict.Get(179));
            var menuItemRenameChannels = new ToolStripMenuItemWithText(dict.Get(253), 'A');
            var menuItemGain = new ToolStripMenuItem(dict.Get(266));
            var menuItemMute = new ToolStripMenuItem(dict.Get(273));
            var menuItemPolarity = new ToolStripMenuItem(dict.Get(262));
            var menuItemRouting = new ToolStripMenuItemWithText(dict.Get(254), 'R');
            var menuItemStandby = new ToolStripMenuItemWithText(dict.Get(269), 'Z');
            var menuItemGenerator = new ToolStripMenuItem(dict.Get(255));
            var menuItemManageSpeakers = new ToolStripMenuItem(dict.Get(185));
            var menuItemSetGain = new ToolStripMenuItemWithText(dict.Get(267), 'T');
            // The 0 dB entry has no shortcut letter and calls setGain(0) directly, without a
            // dialog.
            var menuItemSetGain0 = new ToolStripMenuItem(" 0.0 dB");
            var menuItemMuteOn = new ToolStripMenuItemWithText(dict.Get(274), 'Q');
            var menuItemMuteOff = new ToolStripMenuItemWithText(dict.Get(275), 'W');
            var menuItemMuteToggle = new ToolStripMenuItemWithText(dict.Get(276), 'E');
            var menuItemPolarityNormal = new ToolStripMenuItem(dict.Get(263));
            var menuItemPolarityInvert = new ToolStripMenuItem(dict.Get(264));
            var menuItemPolarityToggle = new ToolStripMenuItem(dict.Get(265));
            var menuItemSetGroupInActive = new ToolStripMenuItemWithText(dict.Get(277), 'F');
            var menuItemSetGroupActive = new ToolStripMenuItemWithText(dict.Get(278), 'G');

            menuItemSign.Click += new EventHandler(menuItemSign_Click);
            menuItemLightOn.Click += new EventHandler(menuItemLightOn_Click);
            menuItemLightOff.Click += new EventHandler(menuItemLightOff_Click);
            menuItemLoadPreset.Click += new EventHandler(menuItemLoadPreset_Click);
            menuItemSavePreset.Click += new EventHandler(menuItemSavePreset_Click);
            menuItemSpeakerList.Click += new EventHandler(menuItemSpeakerList_Click);
            menuItemSpeakerDatabase.Click += new EventHandler(menuItemSpeakerDatabase_Click);
            menuItemRenameChannels.Click += new EventHandler(menuItemRenameChannels_Click);
            menuItemRouting.Click += new EventHandler(menuItemRouting_Click);
            menuItemStandby.Click += new EventHandler(menuItemStandby_Click);
            menuItemGenerator.Click += new EventHandler(menuItemGenerator_Click);
            menuItemManageSpeakers.Click += new EventHandler(menuItemManageSpeakers_Click);
            menuItemSetGain.Click += new EventHandler(menuItemSetGainEnterValue_Click);
            menuItemSetGain0.Click += new EventHandler(menuItemSetGain0_Click);
            menuItemPolarityNormal.Click += new EventHandler(menuItemPolarityNormal_Click);
            menuItemPolarityInvert.Click += new EventHandler(menuItemPolarityInvert_Click);
            menuItemPolarityToggle.Click += new EventHandler(menuItemPolarityToggle_Click);
            menuItemMuteOn.Click += new EventHandler(menuItemMuteOn_Click);
            menuItemMuteOff.Click += new EventHandler(menuItemMuteOff_Click);
            menuItemMuteToggle.Click += new EventHandler(menuItemMuteToggle_Click);
            menuItemSetGroupInActive.Click += new EventHandler(menuItemSetGroupInActive_Click);
            menuItemSetGroupActive.Click += new EventHandler(menuItemSetGroupActive_Click);

            // Light, Gain, Mute and Polarity are parents whose sub-items live in their drop-downs;
            // only the parents go into the top-level menu.
            menuItemLight.DropDownItems.Add(menuItemLightOn);
            menuItemLight.DropDownItems.Add(menuItemLightOff);
            menuItemGain.DropDownItems.Add(menuItemSetGain);
            menuItemGain.DropDownItems.Add(new ToolStripSeparator());
            menuItemGain.DropDownItems.Add(menuItemSetGain0);
            menuItemMute.DropDownItems.Add(menuItemMuteOn);
            menuItemMute.DropDownItems.Add(menuItemMuteOff);
            menuItemMute.DropDownItems.Add(menuItemMuteToggle);
            menuItemPolarity.DropDownItems.Add(menuItemPolarityNormal);
            menuItemPolarity.DropDownItems.Add(menuItemPolarityInvert);
            menuItemPolarity.DropDownItems.Add(menuItemPolarityToggle);

            // Top-level order, split by separators: sign and light, presets, speaker lists,
            // channel rename, level controls, routing, generator and standby, group commands, and
            // speaker management.
            menu.Items.Add(menuItemSign);
            menu.Items.Add(menuItemLight);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(menuItemLoadPreset);
            menu.Items.Add(menuItemSavePreset);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(menuItemSpeakerList);
            menu.Items.Add(menuItemSpeakerDatabase);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(menuItemRenameChannels);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(menuItemGain);
            menu.Items.Add(menuItemMute);
            menu.Items.Add(menuItemPolarity);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(menuItemRouting);
            menu.Items.Add(menuItemGenerator);
            menu.Items.Add(menuItemStandby);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(menuItemAssignToGroup);
            menu.Items.Add(menuItemRemoveFromGroup);
            menu.Items.Add(menuItemRenameGroup);
            menu.Items.Add(menuItemSetGroupActive);
            menu.Items.Add(menuItemSetGroupInActive);
            menu.Items.Add(menuItemSetGroupActive);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(menuItemManageSpeakers);

            // SelectionChanged drives group selection, SortCompare breaks ties for the custom
            // columns, and KeyDown maps bare letters to commands.
            grid.SelectionChanged += new EventHandler(grid_SelectionChanged);
            grid.SortCompare += new DataGridViewSortCompareEventHandler(grid_SortCompare);
            grid.KeyDown += new KeyEventHandler(grid_KeyDown);
        }

        /// <summary>
        /// Re-entry guard for updateGroupSelections; it is true only while that method is selecting
        /// group rows.
        /// </summary>
        bool groupSelectActive = false;

        /// <summary>
        /// Tie-breaker used by grid_SortCompare. It writes SortResult only while SortResult is
        /// still 0, first by device address and then by channel number, and it always marks the
        /// pair as handled. For example, rows (device 5, channel 2) and (device 5, channel 7) give
        /// 5 - 5 = 0 and then 2 - 7 = -5, so the first row sorts earlier. It reads both values from
        /// the grid by row index, so it works whichever column is being sorted; cells 3 and 2 must
        /// hold int.
        /// </summary>
        private void sortCompareByDeviceAndChannel(System.Windows.Forms.DataGridViewSortCompareEventArgs e)
        {
            int valueDevice1 = (int)grid[cnDeviceAddr.Index, e.RowIndex1].Value;
            int valueDevice2 = (int)grid[cnDeviceAddr.Index, e.RowIndex2].Value;
            int valueChannel1 = (int)grid[cnChannelNumber.Index, e.RowIndex1].Value;
            int valueChannel2 = (int)grid[cnChannelNumber.Index, e.RowIndex2].Value;

            if (e.SortResult == 0)
            {
                e.SortResult = valueDevice1 - valueDevice2;
            }
            if (e.SortResult == 0)
            {
                e.SortResult = valueChannel1 - valueChannel2;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Overwrites SortResult with a culture-sensitive comparison of the two ChannelName.Name
        /// values. Both cells must hold a ChannelName; the callers wrap this call in try/catch.
        /// </summary>
        private void sortCompareByChannelName(System.Windows.Forms.DataGridViewSortCompareEventArgs e)
        {
            ChannelName chName1 = grid[cnChannelName.Index, e.RowIndex1].Value as ChannelName;
            ChannelName chName2 = grid[cnChannelName.Index, e.RowIndex2].Value as ChannelName;

            e.SortResult = string.Compare(chName1.Name, chName2.Name);
            e.Handled = true;
        }

        /// <summary>
        /// Each column branch steps in only for the cases it can resolve. When e.Handled stays
        /// false, the grid falls back to its own comparison of the two cell values. Most branches
        /// let the column's own value decide and use sortCompareByDeviceAndChannel to break ties,
        /// so rows with equal keys always come out in device-then-channel order.
        /// </summary>
        private void grid_SortCompare(object sender, System.Windows.Forms.DataGridViewSortCompareEventArgs e)
        {
            // Speaker entries are compared by their ToString text. Only equal texts are handled
            // here, by device and channel; different texts are left to the default comparison.
            if (e.Column == cnSpeaker)
            {
                try
                {
                    ChannelGridViewSpeakerEntry cv1 = e.CellValue1 as ChannelGridViewSpeakerEntry;
                    ChannelGridViewSpeakerEntry cv2 = e.CellValue2 as ChannelGridViewSpeakerEntry;
                    if (cv1 != null && cv2 != null)
                    {
                        string name1 = cv1.ToString();
                        string name2 = cv2.ToString();
                        if (name1 == name2)
                        {
                            sortCompareByDeviceAndChannel(e);
                        }
                    }
                }
                catch { }
            }

            // Equal channel numbers are ordered by device address; for example, channel 3 on
            // devices 7 and 2 gives 7 - 2 = 5, so device 2 comes first. Unequal numbers are left
            // to the default comparison.
            if (e.Column == cnChannelNumber)
            {
                try
                {
                    int ch1 = (int)e.CellValue1;
                    int ch2 = (int)e.CellValue2;
                    if (ch1 == ch2)
                    {
                        int deviceAddr1 = (int)grid[cnDeviceAddr.Index, e.RowIndex1].Value;
                        int deviceAddr2 = (int)grid[cnDeviceAddr.Index, e.RowIndex2].Value;
                        e.SortResult = deviceAddr1 - deviceAddr2;
                        e.Handled = true;
                    }
                }
                catch { }
            }

            // This mirrors the channel case: equal device addresses are ordered by channel number.
            // Here the locals deviceAddr1 and deviceAddr2 hold values read from the channel number
            // column.
            if (e.Column == cnDeviceAddr)
            {
                try
                {
                    int ch1 = (int)e.CellValue1;
                    int ch2 = (int)e.CellValue2;
                    if (ch1 == ch2)
                    {
                        int deviceAddr1 = (int)grid[cnChannelNumber.Index, e.RowIndex1].Value;
                        int deviceAddr2 = (int)grid[cnChannelNumber.Index, e.RowIndex2].Value;
                        e.SortResult = deviceAddr1 - deviceAddr2;
                        e.Handled = true;
                    }
                }
                catch { }
            }

            // Equal device type strings fall back to channel name order, and
            // sortCompareByDeviceAndChannel then acts only if the names are equal too. Any
            // exception from the casts or lookups is swallowed, so the pair keeps the SortResult
            // and Handled state reached so far.
            if (e.Column == cnDevice)
            {
                try
                {
                    string name1 = (string)e.CellValue1;
                    string name2 = (string)e.CellValue2;
                    if (name1 == name2)
                    {
                        sortCompareByChannelName(e);
                        sortCompareByDeviceAndChannel(e);
                    }
                }
                catch { }
            }

            // The alias column uses the same scheme: both cells must be DeviceAlias objects with
            // equal Name before channel name, and then device and channel, decide.
            if (e.Column == cnDeviceName)
            {
                try
                {
                    DeviceAlias name1 = e.CellValue1 as DeviceAlias;
                    DeviceAlias name2 = e.CellValue2 as DeviceAlias;
                    if (name1 != null && name2 != null && name1.Name == name2.Name)
                    {
                        sortCompareByChannelName(e);
                        sortCompareByDeviceAndChannel(e);
                    }
                }
                catch { }
            }

            // When both cells have the expected entry type, the status, DSP and signal branches
            // always handle the pair. The difference of the two integer sort values decides, and
            // equal values fall through to device and channel.
            if (e.Column == cnStatus)
            {
                ChannelGridViewStatusColumnEntry name1 = e.CellValue1 as ChannelGridViewStatusColumnEntry;
                ChannelGridViewStatusColumnEntry name2 = e.CellValue2 as ChannelGridViewStatusColumnEntry;
                if (name1 != null && name2 != null)
                {
                    e.SortResult = name1.GetSortValue() - name2.GetSortValue();
                    sortCompareByDeviceAndChannel(e);
                }
            }

            if (e.Column == cnDsp)
            {
                ChannelGridViewDspFunctionEntry name1 = e.CellValue1 as ChannelGridViewDspFunctionEntry;
                ChannelGridViewDspFunctionEntry name2 = e.CellValue2 as ChannelGridViewDspFunctionEntry;
                if (name1 != null && name2 != null)
                {
                    e.SortResult = name1.GetSortValue() - name2.GetSortValue();
                    sortCompareByDeviceAndChannel(e);
                }
            }

            // Gain is scaled to tenths and truncated, and 10000 is added when On is true. So when
            // two gains differ by less than 1000 dB, a row with On true sorts after a row with On
            // false. For example, On at -3.5 gives -35 + 10000 = 9965 and off at 2.0 gives 20, so
            // ascending order puts the off row first.
            if (e.Column == cnOutputLevel)
            {
                Volume name1 = e.CellValue1 as Volume;
                Volume name2 = e.CellValue2 as Volume;
                if (name1 != null && name2 != null)
                {
                    int value1 = (int)(name1.Gain * 10);
                    int value2 = (int)(name2.Gain * 10);

                    if (name1.On)
                    {
                        value1 += 10000;
                    }

                    if (name2.On)
                    {
                        value2 += 10000;
                    }

                    e.SortResult = value1 - value2;
                    sortCompareByDeviceAndChannel(e);
                }
            }

            if (e.Column == cnSignals)
            {
                ChannelGridViewSignalColumnEntry name1 = e.CellValue1 as ChannelGridViewSignalColumnEntry;
                ChannelGridViewSignalColumnEntry name2 = e.CellValue2 as ChannelGridViewSignalColumnEntry;
                if (name1 != null && name2 != null)
                {
                    e.SortResult = name1.GetSignalValue() - name2.GetSignalValue();
                    sortCompareByDeviceAndChannel(e);
                }
            }

            // Groups are only tested for reference equality here. Rows in the same group,
            // including two ungrouped rows, are ordered by channel name and then by device and
            // channel; rows in different groups are left to the default comparison.
            if (e.Column == cnGroup)
            {
                ChannelViewGroup group1 = e.CellValue1 as ChannelViewGroup;
                ChannelViewGroup group2 = e.CellValue2 as ChannelViewGroup;
                if (group1 == group2)
                {
                    try
                    {
                        sortCompareByChannelName(e);
                        sortCompareByDeviceAndChannel(e);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Any modifier such as Shift, Ctrl or Alt disables the shortcuts, so only bare keys act.
        /// Each called handler ignores its sender and event arguments, so passing this and the key
        /// arguments is enough.
        /// </summary>
        private void grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Modifiers != 0)
                return;

            switch (e.KeyCode)
            {
                case Keys.S:
                    menuItemSign_Click(this, e);
                    break;
                case Keys.X:
                    menuItemLightOff_Click(this, e);
                    break;
                case Keys.Y:
                    menuItemLightOn_Click(this, e);
                    break;
                case Keys.Q:
                    menuItemMuteOn_Click(this, e);
                    break;
                case Keys.W:
                    menuItemMuteOff_Click(this, e);
                    break;
                case Keys.E:
                    menuItemMuteToggle_Click(this, e);
                    break;
                case Keys.T:
                    menuItemSetGainEnterValue_Click(this, e);
                    break;
                case Keys.A:
                    menuItemRenameChannels_Click(this, e);
                    break;
                case Keys.R:
                    menuItemRouting_Click(this, e);
                    break;
                case Keys.Z:
                    menuItemStandby_Click(this, e);
                    break;
                case Keys.V:
                    menuItemNewGroup_Click(this, e);
                    break;
                // C opens the standalone group chooser at the mouse cursor; the chooser is rebuilt
                // first so that it lists the current groups.
                case Keys.C:
                    updateGroupMenuStandalone();
                    menuGroupsStandalone.Show(Cursor.Position);
                    break;
                case Keys.B:
                    menuItemRenameGroup_Click(this, e);
                    break;
                case Keys.F:
                    setGroupActive(false);
                    break;
                case Keys.G:
                    setGroupActive(true);
                    break;
                // The Apps key opens the full context menu at the mouse cursor and refreshes the
                // group submenu first, just as a right click does.
                case Keys.Apps:
                    updateGroupMenu();
                    menu.Show(Cursor.Position);
                    break;
            }
        }

        private void menuItemSetGroupActive_Click(object sender, EventArgs e)
        {
            setGroupActive(true);
        }

        private void menuItemSetGroupInActive_Click(object sender, EventArgs e)
        {
            setGroupActive(false);
        }

        /// <summary>
        /// Sets Active on the group of every selected row, which is the flag updateGroupSelections
        /// checks. Activating then widens the selection to all rows of active groups. Deactivating
        /// shrinks the selection to the row that was current when the method started, which is
        /// captured before anything changes.
        /// </summary>
        private void setGroupActive(bool active)
        {
            DataGridViewRow row = grid.CurrentRow;

            foreach (var cell in grid.SelectedRows)
            {
                // Cell indexes follow the column order in initColumns and the row arrays built in
                // AddDevice: 0 speaker, 1 channel name, 2 channel number, 3 device address, 4
                // device type string, 5 alias, 10 group.
                ChannelViewGroup group = ((DataGridViewRow)cell).Cells[10].Value as ChannelViewGroup;
                if (group != null)
                {
                    group.Active = active;
                }
            }
            
            RefreshRequest = true;

            if (active)
            {
                updateGroupSelections();
            }
            else
            {
                grid.ClearSelection();
                if (row != null)
                {
                    row.Selected = true;
                }
            }
        }

        /// <summary>
        /// Toggle passes on=true together with toggle=true, so setMute XORs On with true and flips
        /// it; the on and off items set the value directly.
        /// </summary>
        private void menuItemMuteToggle_Click(object sender, EventArgs e)
        {
            setMute(true, true);
        }

        private void menuItemMuteOff_Click(object sender, EventArgs e)
        {
            setMute(false, false);
        }

        private void menuItemMuteOn_Click(object sender, EventArgs e)
        {
            setMute(true, false);
        }

        /// <summary>
        /// Raised with this view as sender whenever a widget created by addXmlGroup reports a copy
        /// or paste.
        /// </summary>
        public event DataCopyHandler CopyPaste;

        /// <summary>
        /// Asks for a value bounded by Volume.MinGain and Volume.MaxGain and applies it only when
        /// the dialog returns OK; Cancel changes nothing.
        /// </summary>
        private void setGain()
        {
            EnterGainValue dlg = new EnterGainValue(dict, Volume.MinGain, Volume.MaxGain);

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                setGain(dlg.Value);
            }
        }

        /// <summary>
        /// Applies one absolute gain to the Volume of every selected row, skipping rows whose first
        /// cell is not a speaker entry. Each write is bracketed by DisableLinks and EnableLinks on
        /// the same Volume.
        /// </summary>
        private void setGain(double value)
        {
            foreach (var cell in grid.SelectedRows)
            {
                ChannelGridViewSpeakerEntry speaker =
                    ((DataGridViewRow)cell).Cells[0].Value as ChannelGridViewSpeakerEntry;

                if (speaker != null)
                {
                    speaker.Volume.DisableLinks();
                    if (speaker.Volume != null)
                    {
                        speaker.Volume.Gain = value;
                    }
                    speaker.Volume.EnableLinks();
                }
            }
        }

        /// <summary>
        /// With toggle true, Inv is XORed with inv, so passing true flips each channel on its own;
        /// a selection of one normal and one inverted channel becomes inverted and normal. With
        /// toggle false, every selected channel gets inv.
        /// </summary>
        private void setPolarity(bool inv, bool toggle)
        {
            foreach (var cell in grid.SelectedRows)
            {
                ChannelGridViewSpeakerEntry speaker =
                    ((DataGridViewRow)cell).Cells[0].Value as ChannelGridViewSpeakerEntry;

                if (speaker != null && speaker.Volume != null)
                {
                    if (toggle)
                    {
                        speaker.Volume.Inv ^= inv;
                    }
                    else
                    {
                        speaker.Volume.Inv = inv;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same XOR scheme for On as setPolarity: toggle with on=true flips each channel,
        /// while toggle with on=false would leave every channel unchanged. Calls without toggle set
        /// every selected channel to on, bracketed by DisableLinks and EnableLinks.
        /// </summary>
        private void setMute(bool on, bool toggle)
        {
            foreach (var cell in grid.SelectedRows)
            {
                ChannelGridViewSpeakerEntry speaker =
                    ((DataGridViewRow)cell).Cells[0].Value as ChannelGridViewSpeakerEntry;

                if (speaker != null && speaker.Volume != null)
                {
                    speaker.Volume.DisableLinks();
                    if (toggle)
                    {
                        speaker.Volume.On ^= on;
                    }
                    else
                    {
                        speaker.Volume.On = on;
                    }
                    speaker.Volume.EnableLinks();
                }
            }
        }

        private void menuItemPolarityToggle_Click(object sender, EventArgs e)
        {
            setPolarity(true, true);
        }

        private void menuItemPolarityInvert_Click(object sender, EventArgs e)
        {
            setPolarity(true, false);
        }

        private void menuItemPolarityNormal_Click(object sender, EventArgs e)
        {
            setPolarity(false, false);
        }

        private void menuItemSetGain0_Click(object sender, EventArgs e)
        {
            setGain(0);
        }

        private void menuItemSetGainEnterValue_Click(object sender, EventArgs e)
        {
            setGain();
        }

        /// <summary>
        /// Works per device, not per channel. getDeviceAddrList gives each selected device address
        /// once, and every Standby object of that device becomes one dialog entry with its address,
        /// type name and alias. The dialog opens even when no entry was collected.
        /// </summary>
        private void menuItemStandby_Click(object sender, EventArgs e)
        {
            List<int> deviceAddrs = getDeviceAddrList();
            List<GroupStandby.GroupStandbyDevice> devices =
                new List<GroupStandby.GroupStandbyDevice>();
            
            foreach (int deviceAddr in deviceAddrs)
            {
                CalderixDevice device = deviceFromDeviceAddr(deviceAddr);

                foreach (DataType data in device.Data)
                {
                    if (data is Standby)
                    {
                        GroupStandby.GroupStandbyDevice gsd = new GroupStandby.GroupStandbyDevice(
                            device.Status.DeviceAddr,
                            device.Status.DeviceName,
                            device.Alias.Name,
                            data as Standby);

                        devices.Add(gsd);
                    }
                }
            }

            GroupStandby gs = new GroupStandby(devices, dict);
            gs.ShowDialog();
        }

        /// <summary>
        /// Builds one dialog entry for each selected channel that has a generator. Among the
        /// channel's output data, the first Generator or GeneratorSwitch found ends the search. A
        /// switch means the Generator used is the device's first one on a Special channel. Channels
        /// with neither are left out.
        /// </summary>
        private void menuItemGenerator_Click(object sender, EventArgs e)
        {
            List<GroupGenerator.GroupGeneratorChannel> generatorChannels =
                new List<GroupGenerator.GroupGeneratorChannel>();

            for (int i = grid.SelectedRows.Count - 1; i >= 0; i--)
            {
                DataGridViewRow selectedRow = grid.SelectedRows[i];
                ChannelName chName = selectedRow.Cells[1].Value as ChannelName;
                if (chName != null)
                {
                    CalderixDevice device = deviceFromDeviceAddr(chName.DeviceAddr);
                    Generator gen = null;
                    GeneratorSwitch genSwitch = null;

                    foreach (DataType data in device.Data)
                    {
                        if (data.Channel == chName.Channel &&
                            data.ChannelType == ChannelType.Output)
                        {
                            if (data is Generator)
                            {
                                gen = data as Generator;
                                break;
                            }
                            else if (data is GeneratorSwitch)
                            {
                                genSwitch = data as GeneratorSwitch;
                                break;
                            }
                        }
                    }

                    if (genSwitch != null)
                    {
                        foreach (DataType data in device.Data)
                        {
                            if (data.ChannelType == ChannelType.Special &&
                                data is Generator)
                            {
                                gen = data as Generator;
                                break;
                            }
                        }
                    }

                    if (gen != null)
                    {
                        // The device type string and alias come from the row's cells 4 and 5, not
                        // from the device object.
                        string deviceName = selectedRow.Cells[4].Value as string;
                        DeviceAlias alias = selectedRow.Cells[5].Value as DeviceAlias;
                        generatorChannels.Add(new GroupGenerator.GroupGeneratorChannel(chName,
                            chName.DeviceAddr, deviceName, alias.Name, gen, genSwitch));
                    }
                }
            }

            GroupGenerator ch = new GroupGenerator(skin, dict, generatorChannels);
            ch.ShowDialog();
        }

        private void menuItemManageSpeakers_Click(object sender, EventArgs e)
        {
            showSpeakerDatabase(null);
        }

        /// <summary>
        /// Adds one entry per selected row that has a ChannelName. Each entry gets every Routing
        /// object whose channel number matches, whatever its ChannelType and possibly none, plus
        /// the device's Signals.
        /// </summary>
        private void menuItemRouting_Click(object sender, EventArgs e)
        {
            List<GroupRouting.GroupRoutingChannel> routingChannels =
                new List<GroupRouting.GroupRoutingChannel>();

            for (int i = grid.SelectedRows.Count - 1; i >= 0; i--)
            {
                DataGridViewRow selectedRow = grid.SelectedRows[i];
                ChannelName chName = selectedRow.Cells[1].Value as ChannelName;
                if (chName != null)
                {
                    List<Routing> routingDatas = new List<Routing>();
                    CalderixDevice device = deviceFromDeviceAddr(chName.DeviceAddr);

                    foreach (DataType data in device.Data)
                    {
                        if (data.Channel == chName.Channel && data is Routing)
                        {
                            routingDatas.Add(data as Routing);
                        }
                    }

                    string deviceName = selectedRow.Cells[4].Value as string;
                    DeviceAlias alias = selectedRow.Cells[5].Value as DeviceAlias;
                    routingChannels.Add(new GroupRouting.GroupRoutingChannel(chName,
                        chName.DeviceAddr, deviceName, alias.Name,
                        routingDatas, device.Signals));
                }
            }

            GroupRouting gr = new GroupRouting(routingChannels, dict);
            gr.ShowDialog();
        }

        /// <summary>
        /// Rows without a DeviceAlias in cell 5 are left out. The dialog receives each row's alias
        /// and ChannelName objects together with its device address and type string.
        /// </summary>
        private void menuItemRenameChannels_Click(object sender, EventArgs e)
        {
            List<GroupChannelRename.GroupChannelRenameChannel> renameChannels =
                new List<GroupChannelRename.GroupChannelRenameChannel>();

            for (int i = grid.SelectedRows.Count - 1; i >= 0; i--)
            {
                DataGridViewRow selectedRow = grid.SelectedRows[i];
                ChannelName chName = selectedRow.Cells[1].Value as ChannelName;
                if (chName != null)
                {
                    string deviceName = selectedRow.Cells[4].Value as string;
                    DeviceAlias alias = selectedRow.Cells[5].Value as DeviceAlias;

                    if (alias != null)
                    {
                        renameChannels.Add(new GroupChannelRename.GroupChannelRenameChannel(
                            chName.DeviceAddr, deviceName, alias, chName));
                    }
                }
            }

            GroupChannelRename cr = new GroupChannelRename(renameChannels, dict);
            cr.ShowDialog();
        }

        /// <summary>
        /// Applies one speaker chosen from the on-disk database to every selected channel. Checks
        /// run first over all selected entries: versions below 2.10.3 (counted only once
        /// VersionIsSet is true), preset names not yet read, and devices with no presets. Unread
        /// names only raise a Yes/No warning, where No aborts and Yes continues. A version problem,
        /// and after it an empty preset list, then stops with a message.
        /// </summary>
        private void menuItemSpeakerDatabase_Click(object sender, EventArgs e)
        {
            List<GroupSpeakerPresetEntry> speakerList = getDeviceAddrListSpeakerPresets();
            bool minSpeakerPresetsVersionMiss = false;
            bool speakerPresetNamesNotReady = false;
            bool presetsEmmpty = false;
            string emptyNames = "";

            foreach (GroupSpeakerPresetEntry entry in speakerList)
            {
                VersionInfo actualVersion = new VersionInfo(entry.Device.Status.VersionString);
                VersionInfo minSpeakerPresetsVersion = new VersionInfo(2, 10, 3);

                if (actualVersion < minSpeakerPresetsVersion && entry.Device.Status.VersionIsSet)
                {
                    minSpeakerPresetsVersionMiss = true;
                }

                if (!entry.Device.SpeakerPresetNamesReady)
                {
                    speakerPresetNamesNotReady = true;
                }

                if (entry.Device.SpeakerPresetCount == 0)
                {
                    presetsEmmpty = true;
                    // Only the last empty device's alias is kept, so the message names one device
                    // even when several qualify.
                    emptyNames = entry.Device.Alias.Name;
                }
            }

            if (speakerPresetNamesNotReady && MessageBox.Show(dict.Get(197),
                dict.Get(196), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }

            if (minSpeakerPresetsVersionMiss)
            {
                MessageBox.Show(dict.Get(199),
                    dict.Get(198),
                       MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (presetsEmmpty)
            {
                MessageBox.Show(string.Format(dict.Get(195), emptyNames),
                    dict.Get(194),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (speakerList.Count > 0)
            {
                // The database is looked up under a fixed subfolder of the user's local
                // application data folder, with paths joined by the platform's directory
                // separator.
                string path = "Calderix Audio AG" + System.IO.Path.DirectorySeparatorChar + "Speaker";
                string dbName = "speaker.dat";
                string speakerDbPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)
                    + System.IO.Path.DirectorySeparatorChar + path + System.IO.Path.DirectorySeparatorChar + dbName;

                if (System.IO.File.Exists(speakerDbPath))
                {
                    // Adds one device class per entry, so a device with several selected channels
                    // contributes its class several times.
                    List<ushort> deviceClasses = new List<ushort>();
                    foreach (GroupSpeakerPresetEntry entry in speakerList)
                    {
                        deviceClasses.Add(entry.Device.Status.GetDeviceClassWithHw());
                    }

                    SpeakerDatabaseForm db = new SpeakerDatabaseForm(speakerDbPath, deviceClasses, dict);
                    if (db.ShowDialog() == DialogResult.OK)
                    {
                        // Maps each device address to the first matching preset number; later
                        // entries for the same device do not overwrite it.
                        Dictionary<int, int> speakerPresetByDevice = new Dictionary<int, int>();
                        bool anyPresetNotFound = false;
                        bool hwIDMiss = false;
                        bool anyIOExtension = false;

                        foreach (GroupSpeakerPresetEntry entry in speakerList)
                        {
                            int presetNr = 0;
                            // A device's preset slot is the first SpeakerPresetName whose company,
                            // speaker id and version word all equal the chosen speaker's. No
                            // match, or a Nr of 0, counts as not found.
                            foreach (DataType data in entry.Device.Data)
                            {
                                SpeakerPresetName presetName = data as SpeakerPresetName;
                                if (presetName != null)
                                {
                                    if (db.Speaker != null &&
                                        presetName.CompanyId == db.Speaker.Company &&
                                        presetName.SpeakerId == db.Speaker.Id &&
                                        presetName.VersionWord == db.Speaker.VersionWord)
                                    {
                                        presetNr = presetName.Nr;
                                        break;
                                    }
                                }
                            }

                            if (presetNr > 0)
                            {
                                int deviceAddr = entry.Device.Status.DeviceAddr;
                                if (!speakerPresetByDevice.ContainsKey(deviceAddr))
                                    speakerPresetByDevice.Add(deviceAddr, presetNr);
                            }
                            else
                            {
                                anyPresetNotFound = true;
                            }

                            if (!entry.Device.SpeakerPresetNamesReady)
                            {
                                speakerPresetNamesNotReady = true;
                            }

                            // A status id of 2 sets anyIOExtension, which suppresses the upload
                            // prompt below.
                            if (entry.Device.Status.GetStatusId() == 2)
                            {
                                anyIOExtension = true;
                            }
                        }

                        // If some device lacks the speaker, all names are ready and no device has
                        // status id 2, the user is offered an upload through showSpeakerDatabase.
                        // Either answer ends the method here without loading anything.
                        if (anyPresetNotFound && !anyIOExtension && !speakerPresetNamesNotReady)
                        {
                            if (!speakerPresetNamesNotReady &&
                                MessageBox.Show(dict.Get(201), dict.Get(200),
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                showSpeakerDatabase(db.Speaker);
                            }
                            return;
                        }

                        // Otherwise every entry is loaded. Entries without a slot get preset
                        // number 0 along with the speaker's company, id, version word, name and
                        // features.
                        foreach (GroupSpeakerPresetEntry entry in speakerList)
                        {
                            if (entry != null)
                            {
                                int deviceAddr = entry.Device.Status.DeviceAddr;
                                int presetNr = 0;
                                if (speakerPresetByDevice.ContainsKey(deviceAddr))
                                {
                                    presetNr = speakerPresetByDevice[deviceAddr];
                                }
                                entry.Device.LoadSpeakerPreset(entry.Channel, presetNr,
                                    db.Speaker.Company, db.Speaker.Id, db.Speaker.VersionWord,
                                    db.Speaker.Name, db.Speaker.Features);
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("speaker database not found", "Error");
                }
            }
        }

        /// <summary>
        /// Returns one entry per selected row, with no deduplication, so every selected channel is
        /// addressed; cells 3 and 2 must hold int. Rows are taken in SelectedRows order, whereas
        /// getDeviceAddrList walks backwards.
        /// </summary>
        private List<GroupSpeakerPresetEntry> getDeviceAddrListSpeakerPresets()
        {
            List<GroupSpeakerPresetEntry> retval = new List<GroupSpeakerPresetEntry>();
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                int deviceAddr = (int)row.Cells[3].Value;
                int channel = (int)row.Cells[2].Value;
                retval.Add(new GroupSpeakerPresetEntry(deviceFromDeviceAddr(deviceAddr), channel));
            }
            return retval;
        }

        /// <summary>
        /// Picks one preset number from the devices' own lists and loads it on every selected
        /// channel. Any device with zero presets blocks the dialog, and only the last such device's
        /// alias is shown; with nothing selected nothing happens.
        /// </summary>
        private void menuItemSpeakerList_Click(object sender, EventArgs e)
        {
            List<GroupSpeakerPresetEntry> speakerList = getDeviceAddrListSpeakerPresets();
            bool anyListEmpty = false;
            string emptyName = "";
            foreach (GroupSpeakerPresetEntry entry in speakerList)
            {
                if (entry.Device.SpeakerPresetCount == 0)
                {
                    anyListEmpty = true;
                    emptyName = entry.Device.Alias.Name;
                }
            }

            if (anyListEmpty)
            {
                MessageBox.Show(string.Format(dict.Get(195), emptyName),
                    dict.Get(194),
                       MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (speakerList.Count > 0)
            {
                GroupSpeakerPresets preset = new GroupSpeakerPresets(speakerList, dict);
                if (preset.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (GroupSpeakerPresetEntry entry in speakerList)
                    {
                        entry.Device.LoadSpeakerPreset(entry.Channel, preset.PresetNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Presets are per device: each selected device address is saved once with the number and
        /// name chosen in the dialog, however many of its channels are selected. Addresses no
        /// longer present in devices are skipped.
        /// </summary>
        private void menuItemSavePreset_Click(object sender, EventArgs e)
        {
            List<int> deviceAddrs = getDeviceAddrList();

            if (deviceAddrs.Count > 0)
            {
                List<CalderixDevice> devices = new List<CalderixDevice>();

                foreach (int deviceAddr in deviceAddrs)
                {
                    CalderixDevice device = deviceFromDeviceAddr(deviceAddr);
                    if (device != null)
                    {
                        devices.Add(device);
                    }
                }
                GroupPreset preset = new GroupPreset(devices, GroupPreset.GroupPresetFunction.Save, dict);
                if (preset.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (CalderixDevice device in devices)
                    {
                        device.SavePreset(preset.PresetNumber, preset.PresetName);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the upload dialog for the selected devices, preselecting speakerData when it is
        /// given. The manage-speakers menu passes null; the missing-speaker prompt passes the
        /// database choice. Any device below 2.10.3 blocks here without the VersionIsSet check used
        /// in the database flow. An empty preset list also blocks, and only the last such device is
        /// named.
        /// </summary>
        private void showSpeakerDatabase(Calderix.SpeakerDatabase.CalderixSpeakerData speakerData)
        {
            List<CalderixDevice> calderixDevices = new List<CalderixDevice>();
            List<int> deviceAddrs = getDeviceAddrList();
            bool minVersion = false;
            bool presetsEmmpty = false;
            string emptyNames = "";

            foreach (int deviceAddr in deviceAddrs)
            {
                CalderixDevice calderixDevice = deviceFromDeviceAddr(deviceAddr);
                calderixDevices.Add(calderixDevice);
                VersionInfo actualVersion = new VersionInfo(calderixDevice.Status.VersionString);
                VersionInfo minSpeakerPresetsVersion = new VersionInfo(2, 10, 3);

                if (actualVersion < minSpeakerPresetsVersion)
                {
                    minVersion = true;
                }

                if (calderixDevice.SpeakerPresetCount == 0)
                {
                    presetsEmmpty = true;
                    emptyNames = calderixDevice.Alias.Name;
                }
            }

            if (minVersion)
            {
                MessageBox.Show(dict.Get(199),
                    dict.Get(198),
                   MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (presetsEmmpty)
            {
                MessageBox.Show(string.Format(dict.Get(195), emptyNames),
                    dict.Get(194),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                SpeakerUpload sdb = new SpeakerUpload(calderixDevices, speakerData, dict);
                sdb.ShowDialog();
            }
        }

        /// <summary>
        /// Loads one preset number, chosen in the dialog, on each selected device once; addresses
        /// no longer present in devices are skipped.
        /// </summary>
        private void menuItemLoadPreset_Click(object sender, EventArgs e)
        {
            List<int> deviceAddrs = getDeviceAddrList();

            if (deviceAddrs.Count > 0)
            {
                List<CalderixDevice> devices = new List<CalderixDevice>();

                foreach (int deviceAddr in deviceAddrs)
                {
                    CalderixDevice device = deviceFromDeviceAddr(deviceAddr);
                    if (device != null)
                    {
                        devices.Add(device);
                    }
                }

                // preset dialog
                GroupPreset preset = new GroupPreset(devices, GroupPreset.GroupPresetFunction.Load, dict);

                if (preset.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (CalderixDevice device in devices)
                    {
                        device.LoadPreset(preset.PresetNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Offers the display-light data of online devices only, and each DisplayLight found
        /// becomes a dialog entry. If any of them has Readback set, a message is shown instead and
        /// the dialog does not open.
        /// </summary>
        private void menuItemSign_Click(object sender, EventArgs e)
        {
            List<int> deviceAddrs = getDeviceAddrList();
            List<GroupSign.GroupSignDevice> devices = new List<GroupSign.GroupSignDevice>();
            bool isReadback = false;

            foreach (int deviceAddr in deviceAddrs)
            {
                CalderixDevice device = deviceFromDeviceAddr(deviceAddr);
                if (device.Status.Online)
                {
                    foreach (DataType data in device.Data)
                    {
                        if (data is DisplayLight)
                        {
                            GroupSign.GroupSignDevice gsd = new GroupSign.GroupSignDevice(
                                device.Status.DeviceAddr,
                                device.Status.DeviceName,
                                device.Alias.Name,
                                data as DisplayLight);
                            devices.Add(gsd);

                            if (data.Readback)
                            {
                                isReadback = true;
                            }
                        }
                    }
                }
            }

            if (isReadback)
            {
                MessageBox.Show(dict.Get(196));
                return;
            }

            GroupSign sign = new GroupSign(devices, dict);
            sign.ShowDialog();
        }

        private void menuItemLightOn_Click(object sender, EventArgs e)
        {
            setDisplayLight(true);
        }

        private void menuItemLightOff_Click(object sender, EventArgs e)
        {
            setDisplayLight(false);
        }

        /// <summary>
        /// Sets On for every DisplayLight of every selected device, online or not, without a
        /// dialog.
        /// </summary>
        private void setDisplayLight(bool on)
        {
            List<int> deviceAddrs = getDeviceAddrList();
            foreach (int deviceAddr in deviceAddrs)
            {
                CalderixDevice device = deviceFromDeviceAddr(deviceAddr);
                foreach (DataType data in device.Data)
                {
                    if (data is DisplayLight)
                    {
                        (data as DisplayLight).On = on;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the address is not in devices; TryGetValue avoids the exception an
        /// indexer would throw.
        /// </summary>
        CalderixDevice deviceFromDeviceAddr(int deviceAddr)
        {
            CalderixDevice retval = null;

            devices.TryGetValue(deviceAddr, out retval);

            return retval;
        }

        /// <summary>
        /// Returns the distinct device addresses of the selected rows, in order of first appearance
        /// while walking SelectedRows from last to first. For example, selected rows on devices 4,
        /// 4 and 9, in SelectedRows order, yield [9, 4].
        /// </summary>
        List<int> getDeviceAddrList()
        {
            List<int> retval = new List<int>();

            for (int i = grid.SelectedRows.Count - 1; i >= 0; i--)
            {
                DataGridViewRow selectedRow = grid.SelectedRows[i];
                int deviceAddr = (int)selectedRow.Cells[3].Value;
                if (!retval.Contains(deviceAddr))
                {
                    retval.Add(deviceAddr);
                }
            }

            return retval;
        }

        /// <summary>
        /// Passes updateGroupSelections to the grid's AfterSelectionSettles instead of calling it
        /// directly on every selection event.
        /// </summary>
        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            grid.AfterSelectionSettles(updateGroupSelections);
        }

        /// <summary>
        /// Widens the selection to cover whole active groups. It collects the groups of selected
        /// rows whose Active is true, then selects every row in one of them, and it never removes a
        /// row from the selection. For example, selecting one row of an active four-row group
        /// selects all four rows, while an inactive group's other rows stay unselected. Setting
        /// Selected raises SelectionChanged again; the flag makes any nested call return at once.
        /// </summary>
        private void updateGroupSelections()
        {
            if (!groupSelectActive)
            {
                groupSelectActive = true;

                List<ChannelViewGroup> selectGroups = new List<ChannelViewGroup>();

                foreach (var selRow in grid.SelectedRows)
                {
                    ChannelViewGroup group = ((DataGridViewRow)selRow).Cells[10].Value as ChannelViewGroup;
                    if (group != null && group.Active)
                    {
                        selectGroups.Add(group);
                    }
                }

                foreach (DataGridViewRow row in grid.Rows)
                {
                    ChannelViewGroup group = row.Cells[10].Value as ChannelViewGroup;
                    // Ungrouped rows hold null in cell 10. Only non-null groups enter
                    // selectGroups, so ungrouped rows are never picked up.
                    if (selectGroups.Contains(group))
                    {
                        row.Selected = true;
                    }
                }

                // Marks the widgets for rebinding and requests a repaint, even if no row was added
                // to the selection.
                selectionChanged = true;
                RefreshRequest = true;
                groupSelectActive = false;
            }
        }

        /// <summary>
        /// Rebinds the side panel to the current selection. The volume widget gets each selected
        /// speaker's Volume, and every XML group gets each speaker's data and graph data; each
        /// widget then initializes from what is connected. Captions show the count of selected
        /// rows, including rows without a speaker entry. The flag is cleared first, so the next
        /// rebind waits for another selection change.
        /// </summary>
        private void changeConnectedData()
        {
            selectionChanged = false;
            volume.Text = String.Format(dict.Get(69), 0);

            volume.ResetConnectedData();
            foreach (var selRow in grid.SelectedRows)
            {
                ChannelGridViewSpeakerEntry speaker =
                    ((DataGridViewRow)selRow).Cells[0].Value as ChannelGridViewSpeakerEntry;

                if (speaker != null)
                {
                    volume.ConnectData(speaker.Volume);
                }
            }

            volume.Text = String.Format(dict.Get(69), grid.SelectedRows.Count);
            volume.InitFromConnectedData();

            foreach (GroupFromXml group in groupControls)
            {
                group.ResetConnectedData();
                foreach (var selRow in grid.SelectedRows)
                {
                    ChannelGridViewSpeakerEntry speaker =
                        ((DataGridViewRow)selRow).Cells[0].Value as ChannelGridViewSpeakerEntry;

                    if (speaker != null)
                    {
                        group.ConnectData(speaker.MyData);
                        group.ConnectGraphData(speaker.MyData);
                    }
                }
                group.SetCount(grid.SelectedRows.Count);
                group.InitFromConnectedData();
            }

            if (widgetTools != null)
                widgetTools.Text = String.Format(dict.Get(279), grid.SelectedRows.Count);
        }

        /// <summary>
        /// Fills Panel2 with one 450 by 900 panel holding the volume widget, five XML-described
        /// groups at fixed offsets, and the tools widget at X 300. A missing XML resource throws
        /// from addXmlGroup and aborts the constructor.
        /// </summary>
        private void createGui(Control parent)
        {
            panel = new GuiPanel(450, 900);
            panel.Parent = parent;
            panel.MouseDown += new MouseEventHandler(panel_MouseDown);
            panel.LostFocus += new EventHandler(panel_LostFocus);

            addVolumeGroup(panel);
            addXmlGroup(panel, "delayGroupCS.xml", 100, 0);
            addXmlGroup(panel, "dynamicGroupCS.xml", 0, 660);
            addXmlGroup(panel, "xoverGroupCS.xml", 200, 0);
            addXmlGroup(panel, "graphGroupCS.xml", 0, 440);
            addXmlGroup(panel, "equalizerGroupCS.xml", 0, 220);
            createToolsWidget();
        }

        /// <summary>
        /// The tool buttons share two images and call the same handlers as the menu. The left
        /// column at X 10 and the right column at X 140 step down in 30-pixel rows. What each
        /// button does is set by its Clicked line.
        /// </summary>
        private void createToolsWidget()
        {
            widgetTools = new GuiWidget(skin.Image("widget260x220.png"), 0, 0);
            widgetTools.FixedWindow = true;

            Image btnu100 = skin.Image("btn_100_unpressed.png");
            Image btnp100 = skin.Image("btn_100_pressed.png");

            GuiButton sign = new GuiButton(btnu100, btnp100);
            sign.X = 10;
            sign.Y = 40;
            sign.Text = dict.Get(175);
            sign.Clicked += new EventHandler(menuItemSign_Click);

            GuiButton ledOn = new GuiButton(btnu100, btnp100);
            ledOn.X = 10;
            ledOn.Y = 70;
            ledOn.Text = dict.Get(256);
            ledOn.Clicked += new EventHandler(menuItemLightOn_Click);

            GuiButton ledOff = new GuiButton(btnu100, btnp100);
            ledOff.X = 10;
            ledOff.Y = 100;
            ledOff.Text = dict.Get(257);
            ledOff.Clicked += new EventHandler(menuItemLightOff_Click);

            GuiButton renameCh = new GuiButton(btnu100, btnp100);
            renameCh.X = 10;
            renameCh.Y = 160;
            renameCh.Text = dict.Get(253);
            renameCh.Clicked += new EventHandler(menuItemRenameChannels_Click);

            GuiButton routing = new GuiButton(btnu100, btnp100);
            routing.X = 10;
            routing.Y = 190;
            routing.Text = dict.Get(254);
            routing.Clicked += new EventHandler(menuItemRouting_Click);

            GuiButton speakerList = new GuiButton(btnu100, btnp100);
            speakerList.X = 140;
            speakerList.Y = 40;
            speakerList.Text = dict.Get(280);
            speakerList.Clicked += new EventHandler(menuItemSpeakerDatabase_Click);

            GuiButton speakerDatabase = new GuiButton(btnu100, btnp100);
            speakerDatabase.X = 140;
            speakerDatabase.Y = 70;
            speakerDatabase.Text = dict.Get(176);
            speakerDatabase.Clicked += new EventHandler(menuItemLoadPreset_Click);

            GuiButton presetLoad = new GuiButton(btnu100, btnp100);
            presetLoad.X = 140;
            presetLoad.Y = 100;
            presetLoad.Text = dict.Get(177);
            presetLoad.Clicked += new EventHandler(menuItemSavePreset_Click);

            GuiButton standby = new GuiButton(btnu100, btnp100);
            standby.X = 140;
            standby.Y = 190;
            standby.Text = dict.Get(269);
            standby.Clicked += new EventHandler(menuItemStandby_Click);

            widgetTools.Add(sign);
            widgetTools.Add(ledOn);
            widgetTools.Add(ledOff);
            widgetTools.Add(routing);
            widgetTools.Add(standby);
            widgetTools.Add(speakerList);
            widgetTools.Add(speakerDatabase);
            widgetTools.Add(presetLoad);
            widgetTools.Add(renameCh);

            widgetTools.X = 300;
            widgetTools.Y = 0;
            widgetTools.Visible = true;
            // The caption carries the selected row count; changeConnectedData updates it after
            // each selection change.
            widgetTools.Text = String.Format(dict.Get(279), 0);

            panel.Add(widgetTools);
        }

        /// <summary>
        /// On losing focus, the panel receives a synthetic Escape key through KeyDownExternal.
        /// </summary>
        private void panel_LostFocus(object sender, EventArgs e)
        {
            panel.KeyDownExternal(new KeyEventArgs(Keys.Escape));
        }

        /// <summary>
        /// Clicking the panel gives it keyboard focus.
        /// </summary>
        private void panel_MouseDown(object sender, MouseEventArgs e)
        {
            panel.Select();
        }

        /// <summary>
        /// Builds a widget group from an embedded XML resource, places it at (x, y) and forwards
        /// its copy and paste events. A group whose Widget came out null is neither shown nor added
        /// to groupControls, so it is never rebound. The stream is closed once the group has been
        /// built.
        /// </summary>
        private void addXmlGroup(GuiPanel panel, string filename, int x, int y)
        {
            System.IO.Stream file = DeviceXmlResources.Data(filename);

            if (file == null)
            {
                throw new Exception("Can't create group - missing data file " + filename);
            }

            GroupFromXml group = new GroupFromXml(new XmlTextReader(file), skin, dict);
            
            if (group.Widget != null)
            {
                group.Widget.X = x;
                group.Widget.Y = y;
                panel.Add(group.Widget);
                group.Visible = true;
                group.Widget.CopyPaste += new DataCopyHandler(widgetCopyPaste);
                groupControls.Add(group);
            }
            file.Close();
        }

        /// <summary>
        /// Re-raises the event with this view as sender; with no subscriber, nothing happens.
        /// </summary>
        private void widgetCopyPaste(object sender, DataCopyEventArgs e)
        {
            if (CopyPaste != null)
            {
                CopyPaste(this, e);
            }
        }

        /// <summary>
        /// Creates the single volume widget that changeConnectedData binds to the selected
        /// speakers' Volume objects; its caption starts at a count of 0.
        /// </summary>
        private void addVolumeGroup(GuiPanel panel)
        {
            volume = new GuiVolumeGroupWidget(skin, false, false, dict);
            volume.FixedWindow = true;
            volume.Visible = true;
            volume.SetMainWidget();
            volume.Text = String.Format(dict.Get(69), 0);
            panel.Add(volume);
        }

        /// <summary>
        /// Rebuilds the group submenu before showing the menu, so newly created or pruned groups
        /// appear; the menu opens at the click point inside the grid.
        /// </summary>
        private void grid_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                updateGroupMenu();
                menu.Show(grid, e.Location);
            }
        }

        /// <summary>
        /// Adds one grid row for every CurrentSpeakerPresetName in the device's data, pairing it
        /// with the same channel's output Volume and ChannelName. Each data object shown in the row
        /// gets newData subscribed, so any change only sets RefreshRequest and painting waits for
        /// Refresh. Nothing checks for earlier rows, so a second call for the same device adds its
        /// rows and subscriptions again.
        /// </summary>
        public void AddDevice(CalderixDevice device)
        {
            foreach (DataType data in device.Data)
            {
                if (data is CurrentSpeakerPresetName)
                {
                    CurrentSpeakerPresetName px = data as CurrentSpeakerPresetName;

                    // find corresponding data objects
                    Volume volume = null;
                    Standby standby = null;
                    Controls controls = null;
                    ChannelName chName = null;
                    List<DataType> dspFunctions = new List<DataType>();

                    // In this first pass, Volume, ChannelName and the wider DSP set for the
                    // speaker entry must be on the same output channel. Standby and Controls are
                    // taken from any channel, and the last one found wins.
                    foreach (DataType data0 in device.Data)
                    {
                        if (data0.Channel == px.Channel &&
                            data0.ChannelType == ChannelType.Output)
                        {
                            if (data0 is Volume)
                            {
                                volume = data0 as Volume;
                            }

                            if (data0 is ChannelName)
                            {
                                chName = data0 as ChannelName;
                            }

                            if (data0 is Filter || data0 is Dynamic || data0 is DynamicGain ||
                                data0 is DynamicTime || data0 is Gate || data0 is GateTime ||
                                data0 is Xover || data0 is SystemDelay)
                            {
                                dspFunctions.Add(data0);
                            }
                        }

                        if (data0 is Standby)
                        {
                            standby = data0 as Standby;
                        }

                        if (data0 is Controls)
                        {
                            controls = data0 as Controls;
                        }
                    }

                    // Volume and ChannelName are subscribed without a null check, so each such
                    // channel is expected to have both; Controls and Standby are optional.
                    device.Signals.NewData += new EventHandler(newData);
                    device.Alias.NewData += new EventHandler(newData);
                    px.NewData += new EventHandler(newData);
                    volume.NewData += new EventHandler(newData);
                    device.Status.DataTypeEmulation.NewData += new EventHandler(newData);
                    device.ReadbackStatus.NewData += new EventHandler(newData);
                    chName.NewData += new EventHandler(newData);

                    if (controls != null)
                    {
                        controls.NewData += new EventHandler(newData);
                    }

                    if (standby != null)
                    {
                        standby.NewData += new EventHandler(newData);
                    }

                    // The second pass collects the narrower set shown in the DSP column: Filter,
                    // Xover, Dynamic, Gate and SystemDelay. DynamicGain, DynamicTime and GateTime
                    // feed only the speaker entry.
                    List<DataType> dspFnsList = new List<DataType>();
                    foreach (DataType data0 in device.Data)
                    {
                        if (data0.Channel == px.Channel &&
                            data0.ChannelType == ChannelType.Output)
                        {
                            if (data0 is Filter)
                            {
                                dspFnsList.Add(data0);
                                data0.NewData += new EventHandler(newData);
                            }

                            if (data0 is Xover)
                            {
                                dspFnsList.Add(data0);
                                data0.NewData += new EventHandler(newData);
                            }

                            if (data0 is Dynamic || data0 is Gate)
                            {
                                dspFnsList.Add(data0);
                                data0.NewData += new EventHandler(newData);
                            }

                            if (data0 is SystemDelay)
                            {
                                dspFnsList.Add(data0);
                                data0.NewData += new EventHandler(newData);
                            }
                        }
                    }

                    // Holds eleven values in column order: speaker entry, channel name, channel
                    // number, device address, device type string, alias, status, DSP, volume,
                    // signals and a null group. The signals entry gets a zero-based index, so
                    // channel 1 reads signal 0.
                    object[] varr = 
                            new object[11] 
                            { 
                                new ChannelGridViewSpeakerEntry(px, dspFunctions, volume), 
                                chName, px.Channel, px.DeviceAddr,
                                device.Status.DeviceName, device.Alias,
                                new ChannelGridViewStatusColumnEntry(
                                    controls, 
                                    device.Status, 
                                    standby,
                                    device.ReadbackStatus,
                                    px.Channel),
                                new ChannelGridViewDspFunctionEntry(dspFnsList),
                                volume,
                                new ChannelGridViewSignalColumnEntry(device.Signals, px.Channel - 1),
                                null
                            };
                    gridAddRows(varr);
                }
            }
        }

        /// <summary>
        /// Shared NewData handler; it only raises the refresh flag, so work triggered by frequent
        /// events waits for the next Refresh.
        /// </summary>
        private void newData(object sender, EventArgs e)
        {
            RefreshRequest = true;
        }

        /// <summary>
        /// Rebinds the widgets only when the selection changed, then repaints the grid and the
        /// panel; it does not touch RefreshRequest.
        /// </summary>
        public void Refresh()
        {
            if (selectionChanged)
            {
                changeConnectedData();
            }
            grid.Refresh();
            panel.Refresh();
        }

        /// <summary>
        /// Called off the grid's UI thread, it re-posts itself with BeginInvoke and returns before
        /// the row exists; on the UI thread it adds the row directly. Any exception, such as
        /// BeginInvoke before the grid's handle exists, is swallowed and no row is added.
        /// </summary>
        private void gridAddRows(object[] data)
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
                    grid.Rows.Add(data);
                }
            }
            catch
            {
            }
        }

        private void initGrid()
        {
            // Docked Fill sizes the grid; under Mono an auto-sized grid grows itself in every paint
            // and the dock shrinks it back, so it would repaint without end.
            grid.AutoSize = false;
            // Fill mode splits the width by the FillWeight values set per column in initColumns.
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            grid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            grid.Dock = DockStyle.Fill;
            grid.AllowDrop = false;
            // With no new-row line, every row holds device data, so the int casts on cells 2 and 3
            // elsewhere always find values.
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.BackgroundColor = System.Drawing.SystemColors.Window;
            // Full-row, multi-row selection is what every command relies on, since they all read
            // grid.SelectedRows.
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = true;
            // Users may drag columns into a new display order. That changes only DisplayIndex, so
            // the fixed Cells indexes used throughout still refer to the same columns.
            grid.AllowUserToOrderColumns = true;
            grid.RowHeadersVisible = false;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToResizeColumns = true;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Five columns use custom column types for their display, and all eleven are read-only and
        /// fill-sized. The FillWeights add up to 870, so the speaker column gets 80/870 of the
        /// width, about 9 percent, but never less than its MinimumWidth of 80.
        /// </summary>
        private void initColumns()
        {
            cnSpeaker = new System.Windows.Forms.DataGridViewTextBoxColumn();
            cnChannelName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            cnChannelNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            cnDeviceAddr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            cnDevice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            cnDeviceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            cnStatus = new ChannelGridViewStatusColumn();
            cnDsp = new ChannelGridViewDspColumn();
            cnOutputLevel = new ChannelGridViewVolumeColumn();
            cnSignals = new ChannelGridViewSignalColumn();
            cnGroup = new ChannelGridViewGroupColumn();
            cnSpeaker.HeaderText = dict.Get(70);
            cnSpeaker.FillWeight =  80;
            cnSpeaker.MinimumWidth = 80;
            
            cnChannelName.HeaderText = dict.Get(310);
            cnChannelName.FillWeight = 80;
            cnChannelName.MinimumWidth = 80;

            cnChannelNumber.HeaderText = dict.Get(308);
            cnChannelNumber.FillWeight = 40;
            cnChannelNumber.MinimumWidth = 40;

            cnDeviceAddr.HeaderText = dict.Get(73);
            cnDeviceAddr.FillWeight = 40;
            cnDeviceAddr.MinimumWidth = 40;

            cnDevice.HeaderText = dict.Get(74);
            cnDevice.FillWeight = 80;
            cnDevice.MinimumWidth = 80;

            cnDeviceName.HeaderText = dict.Get(75);
            cnDeviceName.FillWeight = 80;
            cnDeviceName.MinimumWidth = 80;

            cnStatus.HeaderText = dict.Get(76);
            cnStatus.FillWeight = 120;
            cnStatus.MinimumWidth = 120;

            cnDsp.HeaderText = dict.Get(77);
            cnDsp.FillWeight = 120;
            cnDsp.MinimumWidth = 120;

            cnOutputLevel.HeaderText = dict.Get(78);
            cnOutputLevel.FillWeight = 70;
            cnOutputLevel.MinimumWidth = 80;

            cnSignals.HeaderText = dict.Get(79);
            cnSignals.FillWeight = 80;
            cnSignals.MinimumWidth = 80;

            cnGroup.HeaderText = dict.Get(80);
            cnGroup.FillWeight = 80;
            cnGroup.MinimumWidth = 80;

            // Array order fixes each column's Index, and it must match the row arrays built in
            // AddDevice and the Cells indexes used elsewhere.
            DataGridViewColumn[] columns = { 
                cnSpeaker, cnChannelName, cnChannelNumber, cnDeviceAddr, 
                cnDevice, cnDeviceName, cnStatus, cnDsp, cnOutputLevel, cnSignals, cnGroup };

            foreach (DataGridViewColumn dataType in columns)
            {
                dataType.ReadOnly = true;
                dataType.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dataType.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            grid.Columns.AddRange(columns);
        }

        /// <summary>
        /// Rows are collected first and removed afterwards, since removing while indexing forward
        /// would shift later rows and skip some. Groups left without any row are then dropped from
        /// groups.
        /// </summary>
        public void RemoveDevice(int deviceAddr)
        {
            List<DataGridViewRow> removeThis = new List<DataGridViewRow>();
            for (int i = 0; i < grid.RowCount; i++)
            {
                if ((int)grid[3, i].Value == deviceAddr)
                {
                    removeThis.Add(grid.Rows[i]);
                }
            }

            foreach (DataGridViewRow rowToRemove in removeThis)
            {
                grid.Rows.Remove(rowToRemove);
            }

            removeUnusedGroups();
            RefreshRequest = true;
        }

        #region menu group item handling
        /// <summary>
        /// Rebuilt on every opening so it lists the current groups. The first entry creates a new
        /// group; after a separator comes one GroupMenuItem per group, whose Tag carries the group
        /// for menuItemGroup_Click.
        /// </summary>
        private void updateGroupMenu()
        {
            menuItemAssignToGroup.DropDownItems.Clear();
            ToolStripMenuItem newGroup = new ToolStripMenuItemWithText(dict.Get(84), 'V');
            newGroup.Click += new EventHandler(menuItemNewGroup_Click);
            menuItemAssignToGroup.DropDownItems.Add(newGroup);
            menuItemAssignToGroup.DropDownItems.Add(new ToolStripSeparator());
            
            foreach (ChannelViewGroup group in groups)
            {
                ToolStripMenuItem item = new GroupMenuItem(group);
                item.Click += new EventHandler(menuItemGroup_Click);
                menuItemAssignToGroup.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// Lists the same entries as the submenu, but as top-level items of the chooser opened by
        /// the C key.
        /// </summary>
        private void updateGroupMenuStandalone()
        {
            menuGroupsStandalone.Items.Clear();
            ToolStripMenuItem newGroup = new ToolStripMenuItemWithText(dict.Get(84), 'V');
            newGroup.Click += new EventHandler(menuItemNewGroup_Click);
            menuGroupsStandalone.Items.Add(newGroup);
            menuGroupsStandalone.Items.Add(new ToolStripSeparator());

            foreach (ChannelViewGroup group in groups)
            {
                ToolStripMenuItem item = new GroupMenuItem(group);
                item.Click += new EventHandler(menuItemGroup_Click);
                menuGroupsStandalone.Items.Add(item);
            }
        }

        /// <summary>
        /// Clears the group of the selected rows, drops groups no row uses any more, and then
        /// re-applies group selection.
        /// </summary>
        private void menuItemRemoveFromGroup_Click(object sender, EventArgs e)
        {
            setGroupForSelectedRows(null);
            removeUnusedGroups();
            updateGroupSelections();
        }

        /// <summary>
        /// Drops every group that no row references, comparing by reference. Removal happens after
        /// the scan, because removing from groups inside its own foreach would throw.
        /// </summary>
        private void removeUnusedGroups()
        {
            List<ChannelViewGroup> removeThis = new List<ChannelViewGroup>();

            foreach (ChannelViewGroup group in groups)
            {
                bool found = false;

                foreach (DataGridViewRow row in grid.Rows)
                {
                    if (row.Cells[10].Value == group)
                    {
                        found = true;
                    }
                }

                if (!found)
                {
                    removeThis.Add(group);
                }
            }

            foreach (ChannelViewGroup group in removeThis)
            {
                groups.Remove(group);
            }
        }

        /// <summary>
        /// Assigns the group from the clicked item's Tag to all selected rows; pruning then removes
        /// any group the reassignment left empty.
        /// </summary>
        private void menuItemGroup_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = sender as ToolStripMenuItem;
            if (mi != null)
            {
                ChannelViewGroup group = mi.Tag as ChannelViewGroup;
                setGroupForSelectedRows(group);
            }
            removeUnusedGroups();
            updateGroupSelections();
            RefreshRequest = true;
        }

        /// <summary>
        /// Acts only on the group of SelectedRows[0], and nothing happens if that row is ungrouped.
        /// The dialog receives the full group list with the current name and color, and both are
        /// replaced only on OK.
        /// </summary>
        private void menuItemRenameGroup_Click(object sender, EventArgs e)
        {
            if (grid.SelectedRows.Count > 0)
            {
                ChannelViewGroup group = grid.SelectedRows[0].Cells[10].Value as ChannelViewGroup;
                if (group != null)
                {
                    ChannelViewGroupDialog d = new ChannelViewGroupDialog(groups, group.Name, group.Color, dict);
                    if (d.ShowDialog() == DialogResult.OK)
                    {
                        group.Name = d.GroupName;
                        group.Color = d.GroupColor;
                    }
                }
            }
            RefreshRequest = true;
        }

        /// <summary>
        /// Writes the same group, or null to ungroup, into cell 10 of every selected row. It leaves
        /// groups untouched, so callers add or prune as needed.
        /// </summary>
        private void setGroupForSelectedRows(ChannelViewGroup group)
        {
            foreach (var selRow in grid.SelectedRows)
            {
                ((DataGridViewRow)selRow).Cells[10].Value = group;
            }
            RefreshRequest = true;
        }

        /// <summary>
        /// The new group is added to groups before it is assigned, but removeUnusedGroups runs
        /// right after. So with no row selected, the group that was just created is dropped again.
        /// </summary>
        private void menuItemNewGroup_Click(object sender, EventArgs e)
        {
            ChannelViewGroupDialog d = new ChannelViewGroupDialog(groups, dict);
            if (d.ShowDialog() == DialogResult.OK)
            {
                ChannelViewGroup group = d.GetNewGroup();
                groups.Add(group);
                setGroupForSelectedRows(group);
            }
            removeUnusedGroups();
            updateGroupSelections();
            RefreshRequest = true;
        }

        /// <summary>
        /// Returns the live list, the same object as the public field.
        /// </summary>
        public List<ChannelViewGroup> Groups
        {
            get { return groups; }
        }

        /// <summary>
        /// Restores group membership. Each row whose device address and channel match a config
        /// entry takes that entry's group, which is added to groups once. When several entries
        /// match a row, the last one wins. Only rows already in the grid are assigned.
        /// </summary>
        public void SetChannelViewGroupConfig(List<ChannelViewGroupConfig> config)
        {
            foreach (DataGridViewRow row in grid.Rows)
            {
                int deviceAddr = (int)row.Cells[3].Value;
                int channel = (int)row.Cells[2].Value;
                foreach (ChannelViewGroupConfig group in config)
                {
                    if (group.DeviceAddr == deviceAddr && group.Channel == channel)
                    {
                        if (!groups.Contains(group.Group))
                        {
                            groups.Add(group.Group);
                        }
                        row.Cells[10].Value = group.Group;
                    }
                }
            }
            updateGroupSelections();
            RefreshRequest = true;
        }

        /// <summary>
        /// Returns one entry per grouped row, holding its device address, channel and group object.
        /// SetChannelViewGroupConfig matches on the same fields, so the two methods round-trip
        /// membership.
        /// </summary>
        public List<ChannelViewGroupConfig> GetChannelViewGroupConfig()
        {
            List<ChannelViewGroupConfig> retval = new List<ChannelViewGroupConfig>();

            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.Cells[10].Value != null)
                {
                    ChannelViewGroup group = row.Cells[10].Value as ChannelViewGroup;
                    int deviceAddr = (int)row.Cells[3].Value;
                    int channel = (int)row.Cells[2].Value;
                    ChannelViewGroupConfig config = new ChannelViewGroupConfig(deviceAddr, channel, group);
                    retval.Add(config);
                }
            }

            return retval;
        }

        #endregion
    }
}
