/*
 * Builds a split view whose left side is a grid with one row per input channel of the known
 * devices and whose right side is a panel of control widgets that act on the selected rows.
 * AddDevice gathers each input channel's data objects, subscribes newData to their change events
 * and adds a row. newData, the selection handlers and the group actions only set RefreshRequest or
 * selectionChanged. Refresh, called from outside, reconnects the widgets to the selected channels
 * and repaints. Context menu items and single keys apply mute, polarity, gain, routing, renaming
 * and grouping to the selected rows. Groups live as cell values in the group column, are mirrored
 * in the groups list, and are saved and restored by device address and channel number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;

using Calderix.GUI;
using Calderix.Communication.Types;
using CalveZa.ChannelList;
using System.Collections.Concurrent;

namespace CalveZa
{
	/// <summary>
	/// The grid rows hold references to the devices' own data objects, so a change made through a
	/// menu, dialog or widget is written to those objects directly.
	/// </summary>
	class InputsView
	{
		#region private variables

		/// <summary>
		/// Image source shared by the volume group, the XML groups and the tools widget.
		/// </summary>
		private GfxLoader skin;

		private Dict dict;

		private SplitContainer channelViewSplit;
		private GuiPanel panel;

		/// <summary>
		/// Shared map from device address to device, read through deviceFromDeviceAddr when routing
		/// needs a device's full data list.
		/// </summary>
		private ConcurrentDictionary<int, CalderixDevice> devices;

		/// <summary>
		/// Created in the constructor so they exist before initContextMenu adds them to the menu;
		/// this one's submenu is rebuilt by updateGroupMenu each time the menu opens.
		/// </summary>
		private ToolStripMenuItem menuItemAssignToGroup;
		private ToolStripMenuItem menuItemRemoveFromGroup;
		private ToolStripMenuItem menuItemRenameGroup;

		private GuiWidget widgetTools;

		private GuiVolumeGroupWidget volume;
		/// <summary>
		/// Starts true so the first Refresh connects the widgets. updateGroupSelections sets it and
		/// changeConnectedData clears it, so widgets are reconnected on the refresh cycle, not
		/// inside the selection event.
		/// </summary>
		private bool selectionChanged = true;

		/// <summary>
		/// XML-built groups that produced a widget; changeConnectedData reconnects each of them to
		/// the selected channels.
		/// </summary>
		List<GroupFromXml> groupControls = new List<GroupFromXml>();

		ContextMenuStrip menu = new ContextMenuStrip();

		/// <summary>
		/// Top-level copy of the group-assignment submenu, opened by the C key at the mouse
		/// position.
		/// </summary>
		ContextMenuStrip menuGroupsStandalone = new ContextMenuStrip();

		#endregion private variables

		#region public variables

		/// <summary>
		/// Returns the same list object, so callers see and can change the live group list.
		/// </summary>
		public List<ChannelViewGroup> Groups
		{
			get { return groups; }
		}
		/// <summary>
		/// Groups offered in the assignment menus. Group-column cells hold references to these
		/// objects, and removeUnusedGroups drops entries that no row references.
		/// </summary>
		public List<ChannelViewGroup> groups = new List<ChannelViewGroup>();

		/// <summary>
		/// This class sets the flag but never reads or clears it; it is a signal for the code that
		/// calls Refresh.
		/// </summary>
		public bool RefreshRequest = true;

		#endregion public variables

		#region construction

		/// <summary>
		/// Order matters here: the group menu items exist before initContextMenu adds them, the
		/// grid and its columns exist before handlers that index columns are wired, and the split
		/// is parented before SplitterDistance is set. For a 1000-pixel-wide parent the grid side
		/// gets 400 pixels; FixedPanel.Panel2 keeps the control side's width when the window is
		/// resized.
		/// </summary>
		public InputsView(Form parent, ConcurrentDictionary<int, CalderixDevice> devices, Dict dict)
		{
			this.devices = devices;
			// The letter matches the grid_KeyDown shortcut for the same action; C opens the group
			// menu.
			menuItemAssignToGroup = new ToolStripMenuItemWithText(dict.Get(81), 'C');
			menuItemRemoveFromGroup = new ToolStripMenuItem(dict.Get(82));
			menuItemRenameGroup = new ToolStripMenuItemWithText(dict.Get(83), 'B');

			channelViewSplit = new SplitContainer();
			channelViewSplit.Dock = DockStyle.Fill;
			channelViewSplit.BorderStyle = BorderStyle.Fixed3D;
			channelViewSplit.FixedPanel = FixedPanel.Panel2;
			channelViewSplit.Orientation = Orientation.Vertical;

			skin = new GfxLoader();
			this.dict = dict;
			grid = new ChannelListGrid();
			grid.Parent = channelViewSplit.Panel1;

			initGrid();
			initColumns();
			initContextMenu();

			channelViewSplit.Parent = parent;
			channelViewSplit.SplitterDistance = parent.Width - 600;
			createGui(channelViewSplit.Panel2);
			grid.SelectionChanged += new EventHandler(grid_SelectionChanged);
			grid.SortCompare += new DataGridViewSortCompareEventHandler(grid_SortCompare);

			grid.KeyDown += new KeyEventHandler(grid_KeyDown);
			grid.MouseClick += new MouseEventHandler(grid_MouseClick);
		}

		/// <summary>
		/// Builds the right-click menu. Items created here are reachable only through their click
		/// handlers. The group items are fields because updateGroupMenu refills the assignment
		/// submenu.
		/// </summary>
		private void initContextMenu()
		{
			ToolStripMenuItem menuItemRenameChannel = new ToolStripMenuItemWithText(dict.Get(253), 'A');
			ToolStripMenuItem menuItemSetOutputLevel = new ToolStripMenuItem(dict.Get(266));
			ToolStripMenuItem menuItemSetMute = new ToolStripMenuItem(dict.Get(273));
			ToolStripMenuItem menuItemSetPolarity = new ToolStripMenuItem(dict.Get(262));
			ToolStripMenuItem menuItemSetRouting = new ToolStripMenuItemWithText(dict.Get(254), 'R');

			ToolStripMenuItem menuItemSetOutputLevelEnterValue = new ToolStripMenuItemWithText(dict.Get(267), 'T');
			// Label not taken from the dictionary; its handler sets the gain of every selected
			// channel to 0.0.
			ToolStripMenuItem menuItemSetOutputLevel0 = new ToolStripMenuItem(" 0.0 dB");

			ToolStripMenuItem menuItemMuteOn = new ToolStripMenuItemWithText(dict.Get(311), 'Q');
			ToolStripMenuItem menuItemMuteOff = new ToolStripMenuItemWithText(dict.Get(312), 'W');
			ToolStripMenuItem menuItemMuteToggle = new ToolStripMenuItemWithText(dict.Get(313), 'E');

			ToolStripMenuItem menuItemPolarityNormal = new ToolStripMenuItem(dict.Get(263));
			ToolStripMenuItem menuItemPolarityInvert = new ToolStripMenuItem(dict.Get(264));
			ToolStripMenuItem menuItemPolarityToggle = new ToolStripMenuItem(dict.Get(265));
			ToolStripMenuItem menuItemSetGroupInactive = new ToolStripMenuItemWithText(dict.Get(277), 'F');
			ToolStripMenuItem menuItemSetGroupActive = new ToolStripMenuItemWithText(dict.Get(278), 'G');


			// The rename and routing handlers are also wired to the tools widget buttons, so both
			// paths act on the same selected rows.
			menuItemRenameChannel.Click += new EventHandler(menuItemRenameChannels_Click);
			menuItemSetRouting.Click += new EventHandler(menuItemRouting_Click);
			menuItemSetOutputLevelEnterValue.Click += new EventHandler(menuItemSetGainEnterValue_Click);
			menuItemSetOutputLevel0.Click += new EventHandler(menuItemSetGain0_Click);
			menuItemPolarityNormal.Click += new EventHandler(menuItemPolarityNormal_Click);
			menuItemPolarityInvert.Click += new EventHandler(menuItemPolarityInvert_Click);
			menuItemPolarityToggle.Click += new EventHandler(menuItemPolarityToggle_Click);
			menuItemMuteOn.Click += new EventHandler(menuItemMuteOn_Click);
			menuItemMuteOff.Click += new EventHandler(menuItemMuteOff_Click);
			menuItemMuteToggle.Click += new EventHandler(menuItemMuteToggle_Click);
			menuItemSetGroupInactive.Click += new EventHandler(menuItemSetGroupInActive_Click);
			menuItemSetGroupActive.Click += new EventHandler(menuItemSetGroupActive_Click);

			menuItemRemoveFromGroup.Click += new EventHandler(menuItemRemoveFromGroup_Click);
			menuItemRenameGroup.Click += new EventHandler(menuItemRenameGroup_Click);


			// Gain, mute and polarity are submenus; the items attached directly to the menu appear
			// in the order they are added.
			menuItemSetOutputLevel.DropDownItems.Add(menuItemSetOutputLevelEnterValue);
			menuItemSetOutputLevel.DropDownItems.Add(new ToolStripSeparator());
			menuItemSetOutputLevel.DropDownItems.Add(menuItemSetOutputLevel0);

			menuItemSetMute.DropDownItems.Add(menuItemMuteOn);
			menuItemSetMute.DropDownItems.Add(menuItemMuteOff);
			menuItemSetMute.DropDownItems.Add(menuItemMuteToggle);

			menuItemSetPolarity.DropDownItems.Add(menuItemPolarityNormal);
			menuItemSetPolarity.DropDownItems.Add(menuItemPolarityInvert);
			menuItemSetPolarity.DropDownItems.Add(menuItemPolarityToggle);

			menu.Items.Add(menuItemRenameChannel);
			menu.Items.Add(new ToolStripSeparator());
			menu.Items.Add(menuItemSetOutputLevel);
			menu.Items.Add(menuItemSetMute);
			menu.Items.Add(menuItemSetPolarity);
			menu.Items.Add(new ToolStripSeparator());
			menu.Items.Add(menuItemSetRouting);
			menu.Items.Add(new ToolStripSeparator());
			menu.Items.Add(menuItemAssignToGroup);
			menu.Items.Add(menuItemRemoveFromGroup);
			menu.Items.Add(menuItemRenameGroup);
			menu.Items.Add(menuItemSetGroupActive);
			menu.Items.Add(menuItemSetGroupInactive);
			menu.Items.Add(menuItemSetGroupActive);
		}


		/// <summary>
		/// Every cell lookup indexes it by a cn* column's Index. Index is the position in the
		/// column collection, not the display position, so lookups stay valid when users reorder
		/// columns.
		/// </summary>
		ChannelListGrid grid;

		/// <summary>
		/// The volume group is added first, then the XML groups and the tools widget at absolute
		/// coordinates, so moving one widget means checking the others for overlap.
		/// </summary>
		private void createGui(Control parent)
		{
			panel = new Calderix.GUI.GuiPanel(450, 900);
			panel.Parent = parent;

			panel.MouseDown += new MouseEventHandler(panel_MouseDown);
			panel.LostFocus += new EventHandler(panel_LostFocus);

			addVolumeGroup(panel);

			// The resource names are looked up by DeviceXmlResources; a missing file throws from
			// addXmlGroup and aborts construction of the view.
			addXmlGroup(panel, "delayGroupInputsCS.xml", 100, 0);
			addXmlGroup(panel, "dynamicGroupCS.xml", 0, 660);
			addXmlGroup(panel, "xoverGroupCS.xml", 200, 0);
			addXmlGroup(panel, "graphGroupCS.xml", 0, 440);
			addXmlGroup(panel, "equalizerGroupCS.xml", 0, 220);
			createToolsWidget();
		}

		private void createToolsWidget()
		{
			// Holds two buttons that run the same handlers as the rename and routing menu items.
			widgetTools = new GuiWidget(skin.Image("widget260x220.png"), 0, 0);
			widgetTools.FixedWindow = true;

			Image upImg = skin.Image("btn_100_unpressed.png");
			Image downImg = skin.Image("btn_100_pressed.png");
			GuiButton btnChannelNames = new GuiButton(upImg, downImg);
			btnChannelNames.X = 10;
			btnChannelNames.Y = 160;
			btnChannelNames.Text = dict.Get(253);
			btnChannelNames.Clicked += new EventHandler(menuItemRenameChannels_Click);

			GuiButton btnRouting = new GuiButton(upImg, downImg);
			btnRouting.X = 10;
			btnRouting.Y = 190;
			btnRouting.Text = dict.Get(254);
			btnRouting.Clicked += new EventHandler(menuItemRouting_Click);

			widgetTools.Add(btnRouting);
			widgetTools.Add(btnChannelNames);
			widgetTools.X = 300;
			widgetTools.Y = 0;
			widgetTools.Visible = true;
			// The title starts with a count of 0; changeConnectedData rewrites it with the number
			// of selected rows.
			widgetTools.Text = String.Format(dict.Get(279), 0);
			panel.Add(widgetTools);
		}

		/// <summary>
		/// Sends a synthetic Escape key to the panel whenever it loses focus, so the panel's Escape
		/// handling also runs when the user clicks elsewhere.
		/// </summary>
		void panel_LostFocus(object sender, EventArgs e)
		{
			panel.KeyDownExternal(new KeyEventArgs(Keys.Escape));
		}

		/// <summary>
		/// Giving the panel focus on mouse down lets it receive keys, and it later raises the
		/// LostFocus handled above.
		/// </summary>
		void panel_MouseDown(object sender, MouseEventArgs e)
		{
			panel.Select();
		}

		/// <summary>
		/// Each branch acts only on its own column and sets Handled when it decides. Where Handled
		/// stays false, the grid uses its default comparison of the two cell values. Most branches
		/// compute a primary result and then break ties by device address and channel number.
		/// Exceptions inside the try blocks are swallowed and can leave the default comparison in
		/// place.
		/// </summary>
		void grid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			// Compares channel names only, with no device or channel tie-break.
			if (e.Column == cnChannelName)
			{
				sortCompareByChannelName(e);
			}
			if (e.Column == cnChannelNumber)
			{
				// sort channel number when it is in the same device
				try
				{
					// The unbox succeeds only when the cells hold boxed ints; otherwise the catch
					// leaves the default comparison. Only equal channel numbers are handled here:
					// channel 3 on devices 5 and 2 gives 5 − 2 = 3, so device 2 sorts first.
					// Unequal numbers fall back to the default comparison.
					int c1 = (int)e.CellValue1;
					int c2 = (int)e.CellValue2;
					if (c1 == c2)
					{
						int d1 = (int)grid[cnDeviceAddr.Index, e.RowIndex1].Value;
						int d2 = (int)grid[cnDeviceAddr.Index, e.RowIndex2].Value;
						e.SortResult = d1 - d2;
						e.Handled = true;
					}
				}
				catch { }
			}
			if (e.Column == cnDeviceAddr)
			{
				// sort channel number when it is in the same device
				try
				{
					// Mirror of the channel-number case: rows with equal device addresses are
					// ordered by channel number.
					int c1 = (int)e.CellValue1;
					int c2 = (int)e.CellValue2;
					if (c1 == c2)
					{
						int d1 = (int)grid[cnChannelNumber.Index, e.RowIndex1].Value;
						int d2 = (int)grid[cnChannelNumber.Index, e.RowIndex2].Value;
						e.SortResult = d1 - d2;
						e.Handled = true;
					}
				}
				catch { }
			}
			if (e.Column == cnDevice)
			{
				// if the device name is the same, sort by channel name or channel number
				try
				{
					// Rows with the same device name are ordered by channel name, then device
					// address, then channel. sortCompareByDeviceAndChannel only fills in a result
					// that is still 0.
					string c1 = (string)e.CellValue1;
					string c2 = (string)e.CellValue2;
					if (c1 == c2)
					{
						sortCompareByChannelName(e);
						sortCompareByDeviceAndChannel(e);
					}
				}
				catch { }
			}
			if (e.Column == cnDeviceName)
			{
				try
				{
					// Compares aliases by Name. If either cell is not a DeviceAlias, the default
					// comparison is left in place.
					DeviceAlias c1 = e.CellValue1 as DeviceAlias;
					DeviceAlias c2 = e.CellValue2 as DeviceAlias;
					if (c1 != null && c2 != null && c1.Name == c2.Name)
					{
						sortCompareByChannelName(e);
						sortCompareByDeviceAndChannel(e);
					}
				}
				catch { }
			}
			if (e.Column == cnStatus)
			{
				ChannelGridViewInputStatusColumnEntry c1 = e.CellValue1 as ChannelGridViewInputStatusColumnEntry;
				ChannelGridViewInputStatusColumnEntry c2 = e.CellValue2 as ChannelGridViewInputStatusColumnEntry;
				if (c1 != null && c2 != null)
				{
					// Difference of the entries' sort values, with ties broken by device and
					// channel.
					e.SortResult = c1.GetSortValue() - c2.GetSortValue();
					sortCompareByDeviceAndChannel(e);
				}
			}
			if (e.Column == cnDsp)
			{
				ChannelGridViewDspFunctionEntry c1 = e.CellValue1 as ChannelGridViewDspFunctionEntry;
				ChannelGridViewDspFunctionEntry c2 = e.CellValue2 as ChannelGridViewDspFunctionEntry;
				if (c1 != null && c2 != null)
				{
					e.SortResult = c1.GetSortValue() - c2.GetSortValue();
					sortCompareByDeviceAndChannel(e);
				}
			}
			if (e.Column == cnOutputLevel)
			{
				Volume c1 = e.CellValue1 as Volume;
				Volume c2 = e.CellValue2 as Volume;
				if (c1 != null && c2 != null)
				{
					// Gain × 10 is truncated to an int, and On adds 10000. Gain −3.5 with On gives
					// −35 + 10000 = 9965, and gain 6.0 without On gives 60. For gains between −500
					// and +500, every row with On set therefore sorts after every row without it.
					// Gains 1.04 and 1.01 both become 10 and fall to the device/channel tie-break.
					int l1 = (int)(c1.Gain * 10);
					int l2 = (int)(c2.Gain * 10);
					if (c1.On)
						l1 += 10000;
					if (c2.On)
						l2 += 10000;
					e.SortResult = l1 - l2;
					sortCompareByDeviceAndChannel(e);
				}
			}
			if (e.Column == cnSignals)
			{
				ChannelGridViewSignalColumnEntry c1 = e.CellValue1 as ChannelGridViewSignalColumnEntry;
				ChannelGridViewSignalColumnEntry c2 = e.CellValue2 as ChannelGridViewSignalColumnEntry;
				if (c1 != null && c2 != null)
				{
					// Orders by signal value, with ties broken by device and channel.
					e.SortResult = c1.GetSignalValue() - c2.GetSignalValue();
					sortCompareByDeviceAndChannel(e);
				}
			}
			if (e.Column == cnGroup)
			{
				// The == test is a reference comparison, so only rows in the same group, or rows
				// with no group, get the name and device/channel ordering. Rows in different
				// groups keep the default comparison.
				ChannelViewGroup c1 = e.CellValue1 as ChannelViewGroup;
				ChannelViewGroup c2 = e.CellValue2 as ChannelViewGroup;
				if (c1 == c2)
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
		/// sorts the rows first by DeviceAddress then by channel
		/// the result of sortCompareByChannelName should be kept when sorted by channelname only
		/// </summary>
		/// <param name="e"></param>
		private void sortCompareByDeviceAndChannel(DataGridViewSortCompareEventArgs e)
		{
			// Fills in SortResult only while it is still 0, so a decision already made by the
			// caller survives. It always sets Handled, so reaching this method overrides the
			// default comparison even when every key ties.
			int d1 = (int)grid[cnDeviceAddr.Index, e.RowIndex1].Value;
			int d2 = (int)grid[cnDeviceAddr.Index, e.RowIndex2].Value;
			int c1 = (int)grid[cnChannelNumber.Index, e.RowIndex1].Value;
			int c2 = (int)grid[cnChannelNumber.Index, e.RowIndex2].Value;

			if (e.SortResult == 0)
				e.SortResult = d1 - d2;
			if (e.SortResult == 0)
				e.SortResult = c1 - c2;
			e.Handled = true;
		}

		/// <summary>
		/// sorts the rows by channelname
		/// </summary>
		/// <param name="e"></param>
		private void sortCompareByChannelName(DataGridViewSortCompareEventArgs e)
		{
			// Reads the channel-name column whatever column is being sorted, which is why callers
			// can use it as a tie-breaker. Both rows must hold a ChannelGridViewEntry.
			// String.Compare(string, string) is culture-sensitive and case-sensitive.
			ChannelGridViewEntry cell1 = grid[cnChannelName.Index, e.RowIndex1].Value as ChannelGridViewEntry;
			ChannelGridViewEntry cell2 = grid[cnChannelName.Index, e.RowIndex2].Value as ChannelGridViewEntry;

			e.SortResult = String.Compare(cell1.ChannelName.Name, cell2.ChannelName.Name);
			e.Handled = true;
		}

		/// <summary>
		/// adds the ch group to the panel & connects the related data
		/// </summary>
		/// <param name="panel"></param>
		private void addXmlGroup(GuiPanel panel, String filename, int x, int y)
		{
			// Groups whose XML yields no widget are dropped and never reconnected; only groups
			// with a widget join groupControls. The stream is closed right after construction, so
			// anything the group reads from the reader has to happen inside its constructor.
			Stream resource = DeviceXmlResources.Data(filename);
			if (resource == null)
				throw new Exception("Can't create group - missing data file " + filename);

			GroupFromXml g = new GroupFromXml(new XmlTextReader(resource), skin, dict);
			if (g.Widget != null)
			{
				g.Widget.X = x;
				g.Widget.Y = y;
				panel.Add(g.Widget);
				g.Visible = true;
				// Every group's copy/paste event is routed through widgetCopyPaste and re-raised
				// from this view.
				g.Widget.CopyPaste += new DataCopyHandler(widgetCopyPaste);

				groupControls.Add(g);
			}
			resource.Close();
		}
		/// <summary>
		/// takes the copy and paste event from a single widget and gives it to all widgets, the xml processor can manage it
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public event DataCopyHandler CopyPaste;
		/// <summary>
		/// Re-raises the event with this view as the sender, so listeners see the view rather than
		/// the individual widget.
		/// </summary>
		private void widgetCopyPaste(object sender, DataCopyEventArgs e)
		{
			if (CopyPaste != null)
				CopyPaste(this, e);
		}

		/// <summary>
		/// add volume group with on/off button, +/- buttons, peak meter
		/// </summary>
		/// <param name="panel"></param>
		private void addVolumeGroup(GuiPanel panel)
		{
			// The title starts with a count of 0; changeConnectedData rewrites it with the number
			// of selected rows.
			volume = new GuiVolumeGroupWidget(skin, false, false, dict);
			volume.FixedWindow = true;
			volume.Visible = true;
			volume.SetMainWidget();
			volume.Text = String.Format(dict.Get(69), 0); ;
			panel.Add(volume);
		}



		#endregion construction

		/// <summary>
		/// event handler for mouse click. shows the context menu on a right click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void grid_MouseClick(object sender, MouseEventArgs e)
		{
			// The group submenu is rebuilt just before showing, so it lists the groups as they are
			// now.
			if (e.Button == MouseButtons.Right)
			{
				updateGroupMenu();
				menu.Show(grid, e.Location);
			}
		}
		/// <summary>
		/// FullRowSelect makes selecting any cell select its whole row, which is what lets
		/// SelectedRows, used by every action here, reflect the user's selection.
		/// </summary>
		private void initGrid()
		{
			// Docked Fill sizes the grid; under Mono an auto-sized grid grows itself in every paint
			// and the dock shrinks it back, so it would repaint without end.
			grid.AutoSize = false;
			grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
			grid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
			grid.Dock = DockStyle.Fill;
			grid.AllowDrop = false;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.BackgroundColor = SystemColors.Window;
			grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			grid.MultiSelect = true;
			grid.AllowUserToOrderColumns = true;
			grid.RowHeadersVisible = false;
			grid.AllowUserToResizeRows = false;
			grid.AllowUserToResizeColumns = true;
			grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
		}
		/// <summary>
		/// The order of these columns in initColumns fixes each column's Index; AddDevice's row
		/// arrays must match that order position for position.
		/// </summary>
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

		private void initColumns()
		{
			cnChannelName = new DataGridViewTextBoxColumn();
			cnChannelNumber = new DataGridViewTextBoxColumn();
			cnDeviceAddr = new DataGridViewTextBoxColumn();
			cnDevice = new DataGridViewTextBoxColumn();
			cnDeviceName = new DataGridViewTextBoxColumn();
			// The specialised columns are assigned to DataGridViewTextBoxColumn fields, so they
			// derive from that type.
			cnStatus = new ChannelGridViewInputStatusColumn();
			cnDsp = new ChannelGridViewDspColumn();
			cnOutputLevel = new ChannelGridViewVolumeColumn();
			cnSignals = new ChannelGridViewSignalColumn();
			cnGroup = new ChannelGridViewGroupColumn();

			cnChannelName.HeaderText = dict.Get(309);
			cnChannelName.FillWeight = 80.0f;
			cnChannelName.MinimumWidth = 80;

			cnChannelNumber.HeaderText = dict.Get(307);
			cnChannelNumber.FillWeight = 40.0f;
			cnChannelNumber.MinimumWidth = 40;

			cnDeviceAddr.HeaderText = dict.Get(73);
			cnDeviceAddr.FillWeight = 40.0f;
			cnDeviceAddr.MinimumWidth = 40;

			cnDevice.HeaderText = dict.Get(74);
			cnDevice.FillWeight = 80.0f;
			cnDevice.MinimumWidth = 80;

			cnDeviceName.HeaderText = dict.Get(75);
			cnDeviceName.FillWeight = 80.0f;
			cnDeviceName.MinimumWidth = 80;

			cnStatus.HeaderText = dict.Get(76);
			cnStatus.FillWeight = 30.0f;
			cnStatus.MinimumWidth = 40;

			cnDsp.HeaderText = dict.Get(77);
			cnDsp.FillWeight = 120.0f;
			cnDsp.MinimumWidth = 120;

			cnOutputLevel.HeaderText = dict.Get(78);
			cnOutputLevel.FillWeight = 70.0f;
			cnOutputLevel.MinimumWidth = 80;

			cnSignals.HeaderText = dict.Get(79);
			cnSignals.FillWeight = 80.0f;
			cnSignals.MinimumWidth = 80;

			cnGroup.HeaderText = dict.Get(80);
			cnGroup.FillWeight = 80.0f;
			cnGroup.MinimumWidth = 80;

			// This array order is the row layout that AddDevice's data array must follow.
			DataGridViewColumn[] columns = new DataGridViewColumn[] { cnChannelName, cnChannelNumber, cnDeviceAddr, cnDevice, cnDeviceName, cnStatus, cnDsp, cnOutputLevel, cnSignals, cnGroup };
			foreach (DataGridViewColumn c in columns)
			{
				// Cells are read-only, so values change only through the menus, dialogs and
				// widgets.
				c.ReadOnly = true;
				c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			}
			grid.Columns.AddRange(columns);
		}

		/// <summary>
		/// adds all channels of a card to the grid - incl. references to the related data from all the different widgets - this is necessary for the updating
		/// </summary>
		/// <param name="device"></param>
		public void AddDevice(CalderixDevice device)
		{
			// For each input ChannelName in the device's data, scans the whole list again to
			// collect that channel's volume, name and DSP objects plus the device-wide Standby and
			// Controls. It subscribes newData to each object so any change sets RefreshRequest,
			// then adds one row. A device with 200 data items and 8 inputs means 8 further scans
			// of 200 items each.
			foreach (DataType dt in device.Data)
			{
				if (dt is ChannelName && dt.ChannelType == ChannelType.Input)
				{
					ChannelName channelName = dt as ChannelName;
					Volume volume = null;
					Standby standby = null;
					Controls controls = null;

					List<DataType> channelData = new List<DataType>();

					// Matching is by channel number and input type, so output data with the same
					// channel number is excluded. Standby and Controls are taken regardless of
					// channel, and the last one found wins.
					foreach (DataType c in device.Data)
					{
						if (c.Channel == channelName.Channel && c.ChannelType == ChannelType.Input)
						{
							if (c is Volume)
								volume = c as Volume;
							if (c is ChannelName)
								channelName = c as ChannelName;
							// The broad DSP list handed to the XML widget groups through
							// ChannelGridViewEntry.MyData.
							if (c is Filter || c is Dynamic || c is DynamicGain || c is DynamicTime || c is Gate || c is GateTime || c is Xover || c is SystemDelay)
								channelData.Add(c);
						}
						if (c is Standby)
							standby = c as Standby;
						if (c is Controls)
							controls = c as Controls;
					}

					// Device-wide sources are subscribed once per input channel: a device with 8
					// inputs attaches newData 8 times to its Signals, and each firing sets the
					// same flag 8 times.
					device.Signals.NewData += newData;
					device.Alias.NewData += newData;
					volume.NewData += newData;
					device.Status.DataTypeEmulation.NewData += newData;
					device.ReadbackStatus.NewData += newData;
					channelName.NewData += newData;

					if (controls != null)
						controls.NewData += newData;
					if (standby != null)
						standby.NewData += newData;

					// A narrower list for the DSP column (Filter, Xover, Dynamic, Gate,
					// SystemDelay). It leaves out DynamicGain, DynamicTime and GateTime, which the
					// widget list includes.
					List<DataType> channelData2 = new List<DataType>();
					foreach (DataType c in device.Data)
					{
						if (c.Channel == channelName.Channel && c.ChannelType == ChannelType.Input)
						{
							if (c is Filter)
							{
								channelData2.Add(c);
								c.NewData += newData;
							}
							if (c is Xover)
							{
								channelData2.Add(c);
								c.NewData += newData;
							}
							if (c is Dynamic || c is Gate)
							{
								channelData2.Add(c);
								c.NewData += newData;
							}
							if (c is SystemDelay)
							{
								channelData2.Add(c);
								c.NewData += newData;
							}
						}
					}


					// The last element is null, meaning no group. The signal index puts inputs
					// after outputs: with 4 outputs, input channel 1 reads index 4 + 1 − 1 = 4.
					object[] data = new object[]
				  {
					new ChannelGridViewEntry(channelName, channelData, volume),
					channelName.Channel,
					channelName.DeviceAddr,
					device.Status.DeviceName,
					device.Alias,
					new ChannelGridViewInputStatusColumnEntry(controls, channelName.Channel),
					new ChannelGridViewDspFunctionEntry(channelData2),
					volume,
					new ChannelGridViewSignalColumnEntry(device.Signals, device.NumOutputs + channelName.Channel - 1),
					null
				  };

					// When called off the UI thread, the row is queued with BeginInvoke, so it may
					// not exist yet when AddDevice returns.
					gridAddRows(data);
				}
			}
		}

		/// <summary>
		/// removes all rows of the according device
		/// then removes the groups that are no longer used
		/// </summary>
		/// <param name="deviceAddr"></param>
		public void RemoveDevice(int deviceAddr)
		{
			// Rows are collected first and removed afterwards, because removing while iterating by
			// index shifts the remaining rows and skips some.
			List<DataGridViewRow> rowsToRemove = new List<DataGridViewRow>();

			for (int i = 0; i < grid.RowCount; i++)
			{
				if ((int)grid[cnDeviceAddr.Index, i].Value == deviceAddr)
					rowsToRemove.Add(grid.Rows[i]);
			}
			foreach (DataGridViewRow r in rowsToRemove)
			{
				grid.Rows.Remove(r);
			}
			// Pruning runs after the rows are gone, so groups used only by the removed device
			// disappear from the menus.
			removeUnusedGroups();
			RefreshRequest = true;
		}

		void grid_SelectionChanged(object sender, EventArgs e)
		{
			// The group expansion runs through grid.AfterSelectionSettles instead of inside the
			// selection event.
			grid.AfterSelectionSettles(updateGroupSelections);
		}
		/// <summary>
		/// Re-entrancy guard: setting row.Selected inside updateGroupSelections changes the
		/// selection again, and the flag stops a nested run from starting another expansion.
		/// </summary>
		bool groupSelectActive = false;

		/// <summary>
		/// if a channel in a group was selected, then select all related channels of the group as well
		/// </summary>
		private void updateGroupSelections()
		{
			if (!groupSelectActive)
			{
				groupSelectActive = true;
				// Only active groups are collected, and null is never added, so ungrouped rows are
				// never pulled in. Selecting one row of an active group selects every row of that
				// group; rows of inactive groups stay individually selectable. This local list
				// hides the groups field.
				List<ChannelViewGroup> groups = new List<ChannelViewGroup>();
				foreach (DataGridViewRow row in grid.SelectedRows)
				{
					ChannelViewGroup group = row.Cells[cnGroup.Index].Value as ChannelViewGroup;
					if (group != null && group.Active)
					{
						groups.Add(group);
					}
				}
				foreach (DataGridViewRow row in grid.Rows)
				{
					ChannelViewGroup group = row.Cells[cnGroup.Index].Value as ChannelViewGroup;
					if (groups.Contains(group))
					{
						row.Selected = true;
					}
				}
				// The widgets are reconnected on the next Refresh rather than here.
				selectionChanged = true;
				RefreshRequest = true;
				groupSelectActive = false;
			}
		}

		/// <summary>
		/// update all widgets to show the data of the new channel selection
		/// </summary>
		private void changeConnectedData()
		{
			// The flag is cleared first. Each widget is reset and then connected to every selected
			// row's data, so a widget controlling several channels sees all of them. The counts
			// shown use SelectedRows.Count, which includes rows whose cell holds no entry.
			selectionChanged = false;

			volume.Text = String.Format(dict.Get(69), 0);
			volume.ResetConnectedData();

			foreach (DataGridViewRow row in grid.SelectedRows)
			{
				ChannelGridViewEntry cell = row.Cells[cnChannelName.Index].Value as ChannelGridViewEntry;
				if (cell != null)
				{
					volume.ConnectData(cell.Volume);
				}
			}
			volume.Text = String.Format(dict.Get(69), grid.SelectedRows.Count);
			volume.InitFromConnectedData();

			foreach (GroupFromXml g in groupControls)
			{
				g.ResetConnectedData();
				foreach (DataGridViewRow row in grid.SelectedRows)
				{
					ChannelGridViewEntry cell = row.Cells[cnChannelName.Index].Value as ChannelGridViewEntry;
					if (cell != null)
					{
						g.ConnectData(cell.MyData);
						g.ConnectGraphData(cell.MyData);
					}
				}
				g.SetCount(grid.SelectedRows.Count);
				g.InitFromConnectedData();
			}

			if (widgetTools != null)
				widgetTools.Text = String.Format(dict.Get(279), grid.SelectedRows.Count);
		}

		/// <summary>
		/// delete unused groups, so the groups in the group selection dialog are always up to date
		/// </summary>
		private void removeUnusedGroups()
		{
			// Uses two passes because removing from a List while enumerating it with foreach
			// throws InvalidOperationException. The cell comparison uses object operands, so it
			// tests reference identity. The cost is groups × rows.
			List<ChannelViewGroup> groupsToRemove = new List<ChannelViewGroup>();
			foreach (ChannelViewGroup group in groups)
			{
				bool isUsed = false;
				foreach (DataGridViewRow row in grid.Rows)
				{
					if (row.Cells[cnGroup.Index].Value == group)
					{
						isUsed = true;
					}
				}
				if (!isUsed)
				{
					groupsToRemove.Add(group);
				}
			}
			foreach (ChannelViewGroup group in groupsToRemove)
			{
				groups.Remove(group);
			}
		}

		private void menuItemRenameChannels_Click(object sender, EventArgs e)
		{
			// Start at bottom end, so the better sorted list appears
			List<GroupChannelRename.GroupChannelRenameChannel> renameChannels = new List<GroupChannelRename.GroupChannelRenameChannel>();
			for (int i = grid.SelectedRows.Count - 1; i >= 0; i--)
			{
				DataGridViewRow row = grid.SelectedRows[i];
				ChannelGridViewEntry cell = row.Cells[cnChannelName.Index].Value as ChannelGridViewEntry;
				if (cell != null)
				{
					// Rows whose alias cell is not a DeviceAlias are left out of the dialog. The
					// dialog is modal and makes the changes itself.
					string deviceName = row.Cells[cnDevice.Index].Value as string;
					DeviceAlias deviceAlias = row.Cells[cnDeviceName.Index].Value as DeviceAlias;
					if (deviceAlias != null)
					{
						renameChannels.Add(new GroupChannelRename.GroupChannelRenameChannel(cell.ChannelName.DeviceAddr, deviceName, deviceAlias,
							cell.ChannelName));
					}
				}
			}
			GroupChannelRename d = new GroupChannelRename(renameChannels, dict);
			d.ShowDialog();
		}

		private CalderixDevice deviceFromDeviceAddr(int deviceAddr)
		{
			// Returns null when the address is not in the shared dictionary.
			CalderixDevice d = null;
			devices.TryGetValue(deviceAddr, out d);
			return d;
		}

		private void menuItemRouting_Click(object sender, EventArgs e)
		{
			// Two passes. The first collects, per device, the Routing objects whose FunctionIndex
			// equals a selected input channel. The second creates one dialog entry per output
			// channel of each such device, with the collected routings whose Channel equals that
			// output. Selecting inputs 1 and 2 of a device with four outputs gives four entries,
			// each holding up to two routings. A device appears once however many of its rows are
			// selected.
			List<GroupRouting.GroupRoutingChannel> groupRoutings = new List<GroupRouting.GroupRoutingChannel>();

			// Collect all selected devices and their common routing values.
			Dictionary<int, List<Routing>> helpDict = new Dictionary<int, List<Routing>>();
			for (int i = grid.SelectedRows.Count - 1; i >= 0; i--)
			{
				DataGridViewRow row = grid.SelectedRows[i];
				ChannelGridViewEntry cell = row.Cells[cnChannelName.Index].Value as ChannelGridViewEntry;
				if (cell != null)
				{
					List<Routing> lr = null;
					if (helpDict.ContainsKey(cell.ChannelName.DeviceAddr))
						lr = helpDict[cell.ChannelName.DeviceAddr];
					else
					{
						lr = new List<Routing>();
						helpDict.Add(cell.ChannelName.DeviceAddr, lr);
					}

					CalderixDevice device = deviceFromDeviceAddr(cell.ChannelName.DeviceAddr);
					foreach (DataType dt in device.Data)
					{
						if (dt is Routing && dt.FunctionIndex == cell.ChannelName.Channel)
						{
							lr.Add(dt as Routing);
						}
					}
				}
			}
			foreach (int k in helpDict.Keys)
			{
				CalderixDevice device = deviceFromDeviceAddr(k);
				foreach (DataType dt in device.Data)
				{
					if (dt is ChannelName && dt.ChannelType == ChannelType.Output)
					{
						ChannelName cn = dt as ChannelName;
						List<Routing> lr = new List<Routing>();
						foreach (Routing routing in helpDict[k])
						{
							if (routing.Channel == cn.Channel)
							{
								lr.Add(routing);
							}
						}
						groupRoutings.Add(new GroupRouting.GroupRoutingChannel(cn, cn.DeviceAddr, device.Status.DeviceName, device.Alias.Name, lr,
							device.Signals));
					}
				}
			}
			GroupRouting d = new GroupRouting(groupRoutings, dict);
			d.ShowDialog();
		}

		/// <summary>
		/// sets the group of the selected rows
		/// </summary>
		/// <param name="group"></param>
		private void setGroupForSelectedRows(ChannelViewGroup group)
		{
			// Passing null clears the group. The group list is not touched here, so callers add
			// new groups or prune unused ones themselves.
			foreach (DataGridViewRow row in grid.SelectedRows)
			{
				row.Cells[cnGroup.Index].Value = group;
			}
			RefreshRequest = true;
		}
		private void menuItemGroup_Click(object sender, EventArgs e)
		{
			// The clicked item's Tag supplies the group; if Tag holds no ChannelViewGroup, the
			// selected rows lose their group. Pruning and re-expansion follow so the menus and
			// selection match the new assignment.
			ToolStripMenuItem menu = sender as ToolStripMenuItem;
			if (menu != null)
			{
				ChannelViewGroup group = menu.Tag as ChannelViewGroup;
				setGroupForSelectedRows(group);
			}
			removeUnusedGroups();
			updateGroupSelections();
			RefreshRequest = true;
		}
		private void menuItemNewGroup_Click(object sender, EventArgs e)
		{
			// The dialog receives the current group list. The pruning below runs even when the
			// dialog is cancelled.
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
		private void updateGroupMenu()
		{
			// Cleared and rebuilt on every opening, so the submenu always reflects the groups
			// list. The new-group entry comes first, followed by one item per group.
			menuItemAssignToGroup.DropDownItems.Clear();
			ToolStripMenuItem mi = new ToolStripMenuItemWithText(dict.Get(84), 'V');
			mi.Click += new EventHandler(menuItemNewGroup_Click);
			menuItemAssignToGroup.DropDownItems.Add(mi);
			menuItemAssignToGroup.DropDownItems.Add(new ToolStripSeparator());
			foreach (ChannelViewGroup group in groups)
			{
				ToolStripMenuItem subMenuItem = new GroupMenuItem(group);
				subMenuItem.Click += new EventHandler(menuItemGroup_Click);
				menuItemAssignToGroup.DropDownItems.Add(subMenuItem);
			}
		}
		private void updateGroupMenuStandalone()
		{
			// Same content as updateGroupMenu, built into the standalone menu that the C key
			// opens.
			menuGroupsStandalone.Items.Clear();
			ToolStripMenuItem mi = new ToolStripMenuItemWithText(dict.Get(84), 'V');
			mi.Click += new EventHandler(menuItemNewGroup_Click);
			menuGroupsStandalone.Items.Add(mi);
			menuGroupsStandalone.Items.Add(new ToolStripSeparator());
			foreach (ChannelViewGroup group in groups)
			{
				ToolStripMenuItem subMenuItem = new GroupMenuItem(group);
				subMenuItem.Click += new EventHandler(menuItemGroup_Click);
				menuGroupsStandalone.Items.Add(subMenuItem);
			}
		}

		/// <summary>
		/// event handler for key pressed. calls adequate menu item click handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grid_KeyDown(object sender, KeyEventArgs e)
		{
			// Any modifier makes the handler return, so combinations such as Ctrl+C are left to
			// the grid. The handlers receive the KeyEventArgs as plain EventArgs.
			if (((int)e.Modifiers) != 0)
				return;
			switch (e.KeyCode)
			{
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
				case Keys.C:
					updateGroupMenuStandalone();
					menuGroupsStandalone.Show(Cursor.Position);
					break;
				case Keys.V:
					menuItemNewGroup_Click(this, e);
					break;
				case Keys.R:
					menuItemRouting_Click(this, e);
					break;
				case Keys.F:
					setGroupActive(false);
					break;
				case Keys.G:
					setGroupActive(true);
					break;
				// The keyboard menu key opens the context menu at the mouse position, not at the
				// current row.
				case Keys.Apps:
					updateGroupMenu();
					menu.Show(Cursor.Position);
					break;
				default:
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
		/// sets the group of all selected rows/channels, removes all other selections from the list if active==false
		/// </summary>
		/// <param name="active"></param>
		private void setGroupActive(bool active)
		{
			// The current row is captured before ClearSelection because clearing can change it.
			// Active is a property of the shared group object, so it changes for every row in that
			// group, selected or not. Deactivating clears the selection and reselects only the
			// current row. Because the group is now inactive, the deferred updateGroupSelections
			// triggered by ClearSelection does not expand the selection again.
			var selectedRow = grid.CurrentRow;
			foreach (DataGridViewRow row in grid.SelectedRows)
			{
				ChannelViewGroup group = row.Cells[cnGroup.Index].Value as ChannelViewGroup;
				if (group != null)
					group.Active = active;
			}
			RefreshRequest = true;

			if (active)
				updateGroupSelections();
			else
			{
				grid.ClearSelection();
				if (selectedRow != null)
				{
					// Reselect the current row.
					selectedRow.Selected = true;
				}
			}
		}

		private void menuItemMuteToggle_Click(object sender, EventArgs e)
		{
			// Toggle passes true so the XOR in setMute flips On. Mute off writes false and mute on
			// writes true to Volume.On.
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

		private void setGain()
		{
			// The dialog is bounded by Volume.MinGain and Volume.MaxGain; on OK the entered value
			// goes to every selected channel.
			EnterGainValue d = new EnterGainValue(dict, Volume.MinGain, Volume.MaxGain);
			if (d.ShowDialog() == DialogResult.OK)
			{
				setGain(d.Value);
			}
		}
		private void setGain(double value)
		{
			// Each change is wrapped in DisableLinks and EnableLinks on the same Volume, the same
			// pattern setMute uses; keep the pair together when editing.
			foreach (DataGridViewRow row in grid.SelectedRows)
			{
				ChannelGridViewEntry cell = row.Cells[cnChannelName.Index].Value as ChannelGridViewEntry;
				if (cell != null)
				{
					cell.Volume.DisableLinks();
					if (cell.Volume != null)
					{
						cell.Volume.Gain = value;
					}
					cell.Volume.EnableLinks();
				}
			}
		}

		/// <summary>
		/// handler for all functions which have to do with changing the polarity in all selected channels
		/// </summary>
		/// <param name="inv"></param>
		/// <param name="toggle"></param>
		private void setPolarity(bool inv, bool toggle)
		{
			// With toggle set, inv is XORed in: true flips the current polarity, and false would
			// leave it unchanged.
			foreach (DataGridViewRow row in grid.SelectedRows)
			{
				ChannelGridViewEntry cell = row.Cells[cnChannelName.Index].Value as ChannelGridViewEntry;
				if (cell != null && cell.Volume != null)
				{
					if (toggle)
					{
						cell.Volume.Inv ^= inv;
					}
					else
					{
						cell.Volume.Inv = inv;
					}
				}
			}
		}
		/// <summary>
		/// handler for all functions which have to do with toggling on, off or toggle in -> on or off
		/// in the selected channels
		/// </summary>
		/// <param name="on"></param>
		/// <param name="toggle"></param>
		private void setMute(bool on, bool toggle)
		{
			// With toggle set, On ^= true flips the value: false becomes true and true becomes
			// false. Without toggle, the given value is written.
			foreach (DataGridViewRow row in grid.SelectedRows)
			{
				ChannelGridViewEntry cell = row.Cells[cnChannelName.Index].Value as ChannelGridViewEntry;
				if (cell != null && cell.Volume != null)
				{
					cell.Volume.DisableLinks();
					if (toggle)
					{
						cell.Volume.On ^= on;
					}
					else
					{
						cell.Volume.On = on;
					}

					cell.Volume.EnableLinks();
				}
			}
		}
		private void menuItemRemoveFromGroup_Click(object sender, EventArgs e)
		{
			// setGroupForSelectedRows sets RefreshRequest; pruning then drops groups that no
			// longer have rows.
			setGroupForSelectedRows(null);
			removeUnusedGroups();
			updateGroupSelections();
		}

		/// <summary>
		/// changes name and color of the group of the first selected channel
		/// </summary>
		private void menuItemRenameGroup_Click(object sender, EventArgs e)
		{
			if (grid.SelectedRows.Count > 0)
			{
				// Uses the first entry of SelectedRows, which is collection order, not necessarily
				// the topmost row. Name and colour are changed on the shared group object, so
				// every row in the group shows them after the next refresh.
				ChannelViewGroup group = grid.SelectedRows[0].Cells[cnGroup.Index].Value as ChannelViewGroup;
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
			setGain(0.0);
		}
		private void menuItemSetGainEnterValue_Click(object sender, EventArgs e)
		{
			setGain();
		}

		/// <summary>
		/// indicates new data, so the gui will be refreshed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void newData(object sender, EventArgs e)
		{
			// Does no UI work, only writes a flag, so it can run on whichever thread raises
			// NewData.
			RefreshRequest = true;
		}

		/// <summary>
		/// update all visible data
		/// </summary>
		public void Refresh()
		{
			// Reconnects the widgets only when the selection changed since the last call, then
			// repaints both sides. It touches controls, so it must run on the UI thread.
			if (selectionChanged)
				changeConnectedData();
			grid.Refresh();
			panel.Refresh();
		}

		/// <summary>
		/// get all groups which are not empty and assign the color and the channels in the group
		/// </summary>
		/// <param name="config"></param>
		public void SetChannelViewGroupConfig(List<ChannelViewGroupConfig> config)
		{
			// Only rows already in the grid are assigned, so entries for absent devices are
			// ignored and rows without a matching entry keep their current group. When several
			// entries match one row, the last one wins. New groups are added by reference to the
			// list, and the selection is then expanded for any active groups.
			foreach (DataGridViewRow r in grid.Rows)
			{
				int deviceAddr = (int)r.Cells[cnDeviceAddr.Index].Value;
				int channel = (int)r.Cells[cnChannelNumber.Index].Value;
				foreach (ChannelViewGroupConfig g in config)
				{
					if (g.DeviceAddr == deviceAddr && g.Channel == channel)
					{
						if (!groups.Contains(g.Group))
						{
							groups.Add(g.Group);
						}
						r.Cells[cnGroup.Index].Value = g.Group;
					}
				}
			}
			updateGroupSelections();
			RefreshRequest = true;
		}

		/// <summary>
		/// collect all groups which are not empty and save the related values
		/// </summary>
		/// <returns></returns>
		public List<ChannelViewGroupConfig> GetChannelViewGroupConfig()
		{
			// Produces one entry per grouped row: a group with three channels yields three entries
			// sharing the same group object, which SetChannelViewGroupConfig uses to rebuild the
			// group.
			List<ChannelViewGroupConfig> groupConfig = new List<ChannelViewGroupConfig>();
			foreach (DataGridViewRow r in grid.Rows)
			{
				if (r.Cells[cnGroup.Index].Value != null)
				{
					ChannelViewGroup group = r.Cells[cnGroup.Index].Value as ChannelViewGroup;
					int deviceAddr = (int)r.Cells[cnDeviceAddr.Index].Value;
					int channel = (int)r.Cells[cnChannelNumber.Index].Value;
					ChannelViewGroupConfig config = new ChannelViewGroupConfig(deviceAddr, channel, group);
					groupConfig.Add(config);
				}
			}
			return groupConfig;
		}

		private delegate void GridAddDelegate(object[] data);

		/// <summary>
		/// wrapper for adding rows to the grid from multiple thread
		/// </summary>
		/// <param name="data"></param>
		private void gridAddRows(object[] data)
		{
			try
			{
				// Off the UI thread the call is posted with BeginInvoke and returns at once; the
				// posted call re-enters gridAddRows on the UI thread, where InvokeRequired is
				// false and the row is added.
				if (grid.InvokeRequired)
				{
					GridAddDelegate gridAdd = new GridAddDelegate(gridAddRows);
					grid.BeginInvoke(gridAdd, new object[] { data });
				}
				else
				{
					grid.Rows.Add(data);
				}
			}
			catch
			{
				// Sometimes there appear errors on beginInvoke because the Window is destroyed.
				// Simply ignore.
			}
		}

	}
}
