/*
 * Shows device status objects in a grid where every cell of a row holds the same ComDeviceStatus,
 * and each column's own cell type paints one part of it, such as name, address, firmware version,
 * online state, hardware state, readback progress, ping or node. AddDevice may be called from
 * another thread and hands the row add to the grid's thread, while RemoveDevice deletes rows by
 * address. A right click opens one of two context menus, chosen by how many rows are selected.
 * Each menu item gathers the selected device addresses under lockObject and then raises the
 * matching public event for outside handlers to act on. grid_SortCompare replaces sorting column
 * by column because the cells hold status objects rather than plain values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Calderix.Communication;
using Calderix.GUI;

namespace CalveZa
{
	public class DeviceList
	{
		/// <summary>
		/// Source of every menu and column header text, looked up by number in the init methods, so
		/// it must be set before they run.
		/// </summary>
		private Dict dict;

		private DataGridView grid;
		/// <summary>
		/// Shown when exactly one row is selected; it has the items that act on a single device
		/// (info, address change, rename).
		/// </summary>
		private ContextMenuStrip contextMenuSingleSelect = new ContextMenuStrip();
		/// <summary>
		/// Shown when two or more rows are selected; it has only the items that work on a list of
		/// addresses.
		/// </summary>
		private ContextMenuStrip contextMenuMultiSelect = new ContextMenuStrip();

		/// <summary>
		/// Shared by the selection scans in the menu handlers and by RemoveDevice, so a scan of the
		/// rows and a removal of rows do not overlap.
		/// </summary>
		private object lockObject= new object();

		#region columns

		/// <summary>
		/// Declared as the base column type but created as the custom column classes below, so each
		/// column gets its own painting cell. grid_SortCompare identifies columns by comparing
		/// e.Column against these fields by reference.
		/// </summary>
		private DataGridViewTextBoxColumn cnDevice = new DataGridViewDeviceColumn();
		private DataGridViewTextBoxColumn cnName = new DataGridViewNameColumn();
		private DataGridViewTextBoxColumn cnId = new DataGridViewDeviceAddrColumn();
		private DataGridViewTextBoxColumn cnVersion = new DataGridViewVersionColumn();
		private DataGridViewTextBoxColumn cnNetwork = new DataGridViewNetworkColumn();
		private DataGridViewTextBoxColumn cnHardware = new DataGridViewHardwareColumn();
		private DataGridViewTextBoxColumn cnReadback = new DataGridViewReadbackColumn();
		private DataGridViewTextBoxColumn cnPing = new DataGridViewPingColumn();
		private DataGridViewTextBoxColumn cnNode = new DataGridViewNodeColumn();
		#endregion

		#region actionEvents

		/// <summary>
		/// Device gets removed and added again properly configured
		/// </summary>
		public event DeviceActionEventHandler ReAssign;
		/// <summary>
		/// Device gets removed from list
		/// </summary>
		public event DeviceActionEventHandler Remove;
		/// <summary>
		/// Open rename window which asks for a new name for the device
		/// </summary>
		public event DeviceActionEventHandler Rename;
		/// <summary>
		/// Read back device status again
		/// </summary>
		public event DeviceActionEventHandler Readback;
		/// <summary>
		/// Move the windows to default positions
		/// </summary>
		public event DeviceActionEventHandler Reset;
		/// <summary>
		/// Shows the device window
		/// </summary>
		public event DeviceActionEventHandler Show;
		/// <summary>
		/// resets the speaker positions to default
		/// </summary>
		public event DeviceActionEventHandler ResetSpeaker;
		/// <summary>
		/// Opens the settings window for this device
		/// </summary>
		public event DeviceActionEventHandler ShowSettings;
		/// <summary>
		/// Opens the advanced settings window for this device
		/// </summary>
		public event DevicesActionEventHandler ShowAdvancedSettings;
		/// <summary>
		/// Shows the device information window
		/// </summary>
		public event DeviceActionEventHandler ShowInfo;
		/// <summary>
		/// Loads presets on the devices
		/// </summary>
		public event DevicesActionEventHandler LoadPresets;
		/// <summary>
		/// Saves the presets of the devices
		/// </summary>
		public event DevicesActionEventHandler SavePresets;
		/// <summary>
		/// Manage device specific speaker presets
		/// </summary>
		public event DevicesActionEventHandler ManageSpeakerPresets;
		/// <summary>
		/// Change ID of device
		/// </summary>
		public event DeviceChangeIdEventHandler ChangeId;
		#endregion

		/// <summary>
		/// Device list view
		/// </summary>
		public DeviceList(Dict dict, bool showPing)
		{
			// The order matters: the grid must exist before initGrid and initColumns configure it,
			// and the columns must be added before the ping column's visibility is set.
			this.dict = dict;
			grid = new DeviceListGrid();
			initGrid();
			initColumns();
			// A hidden ping column also leaves out its fill weight, so the other columns share the
			// freed width.
			cnPing.Visible = showPing;
			initContextMenuSingleSelect();
			initContextMenuMultiSelect();
		}

		/// <summary>
		/// Adds a device to the list
		/// </summary>
		/// <param name="status">The device status</param>
		public void AddDevice(ComDeviceStatus status)
		{
			// One value per column, nine in all, matching the nine columns added in initColumns.
			// Every cell gets the same status object, and each cell type reads its own property
			// from it when painting. If a column is added or removed, this array must change with
			// it.
			gridAddRows(new object[] {status, status, status, status, status, status, status, status, status });
		}
		/// <summary>
		/// Lets gridAddRows queue a call to itself on the grid's thread through BeginInvoke.
		/// </summary>
		private delegate void GridAddDelegate(object[] data);
		/// <summary>
		/// The add row method is accessed in an other thread than the window is initiated in.
		/// So we need to use BeginInvoke to call the add method in the right thread.
		/// </summary>
		/// <param name="data">The row data to be added</param>
		private void gridAddRows(object[] data)
		{
			// BeginInvoke returns at once, so when it is called from another thread the row
			// appears only later, after the grid's thread runs the queued call. Any exception from
			// the invoke or the add is caught here and does not reach the caller.
			try{
				if(grid.InvokeRequired) {
					GridAddDelegate d = new GridAddDelegate(this.gridAddRows);
					grid.BeginInvoke(d, new object[]{data});
				}
				else{
					grid.Rows.Add(data);
				}
			}catch{
				
			}
		}

		#region design

		/// <summary>
		/// Sets the parent control
		/// </summary>
		/// <param name="control">The parent control</param>
		public void SetView(Control control)
		{
			grid.Parent = control;
		}

		/// <summary>
		/// Builds the single-selection menu. Items are created with texts from dict, wired to their
		/// handlers and added in display order, with the window and speaker reset items grouped
		/// under a "view" submenu.
		/// </summary>
		private void initContextMenuSingleSelect()
		{
			ToolStripItem itemReAssign = new ToolStripMenuItem(dict.Get(289));
			ToolStripItem itemReload = new ToolStripMenuItem(dict.Get(127));
			ToolStripMenuItem itemLoadPresets = new ToolStripMenuItem(dict.Get(176));
			ToolStripMenuItem itemSavePresets = new ToolStripMenuItem(dict.Get(177));

			ToolStripMenuItem itemView = new ToolStripMenuItem(dict.Get(286));
			ToolStripItem itemShowDeviceWindow = new ToolStripMenuItem(dict.Get(303));
			ToolStripItem itemResetDeviceWindows = new ToolStripMenuItem(dict.Get(125));
			ToolStripItem itemResetSpeakerPositions = new ToolStripMenuItem(dict.Get(126));

			ToolStripItem itemRemove = new ToolStripMenuItem(dict.Get(281));
			ToolStripItem itemSettings = new ToolStripMenuItem(dict.Get(110));
			ToolStripItem itemDeviceInfo = new ToolStripMenuItem(dict.Get(305));
			ToolStripItem itemSpeakerPresets = new ToolStripMenuItem(dict.Get(185));
			// Opens the address-change dialog (menuItemCalteZaId_Click); it exists only in this
			// menu because that handler works on one current address.
			ToolStripItem itemCalteZaAddress= new ToolStripMenuItem(dict.Get(129));
			ToolStripItem itemRename = new ToolStripMenuItem(dict.Get(166));

			itemReAssign.Click += menuItemReAssign_Click;
			itemReload.Click += menuItemReload_Click;
			itemRemove.Click += menuItemRemove_Click;
			itemSettings.Click += menuItemSettings_Click;
			itemDeviceInfo.Click += MenuItemInfo_Click;
			itemCalteZaAddress.Click += menuItemCalteZaId_Click;
			itemSpeakerPresets.Click += menuItemSpeakerPresets_Click;
			itemRename.Click += menuItemRename_Click;

			itemLoadPresets.Click += menuItemLoadPresets_Click;
			itemSavePresets.Click += menuItemSavePresets_Click;

			itemView.DropDownItems.Add(itemShowDeviceWindow);
			itemShowDeviceWindow.Click += menuItemShowDeviceWindow_Click;
			itemResetDeviceWindows.Click += menuItemResetWindowPositions_Click;
			itemResetSpeakerPositions.Click += menuItemResetSpeakerPositions_Click;
			itemView.DropDownItems.Add(itemResetDeviceWindows);
			itemView.DropDownItems.Add(itemResetSpeakerPositions);

			contextMenuSingleSelect.Items.Add(itemReAssign);
			contextMenuSingleSelect.Items.Add(itemReload);
			contextMenuSingleSelect.Items.Add(new ToolStripSeparator());
			contextMenuSingleSelect.Items.Add(itemLoadPresets);
			contextMenuSingleSelect.Items.Add(itemSavePresets);
			contextMenuSingleSelect.Items.Add(new ToolStripSeparator());
			contextMenuSingleSelect.Items.Add(itemView);
			contextMenuSingleSelect.Items.Add(new ToolStripSeparator());
			contextMenuSingleSelect.Items.Add(itemRemove);
			contextMenuSingleSelect.Items.Add(itemSettings);
			contextMenuSingleSelect.Items.Add(itemDeviceInfo);
			contextMenuSingleSelect.Items.Add(itemSpeakerPresets);
			contextMenuSingleSelect.Items.Add(itemCalteZaAddress);
			contextMenuSingleSelect.Items.Add(itemRename);
		}

		/// <summary>
		/// Raises ReAssign once for each selected device that is offline; selected devices that are
		/// online are skipped. The addresses are copied to a list under the lock and the events are
		/// raised afterwards, so a handler that changes the grid rows does not do so while
		/// SelectedRows is being enumerated.
		/// </summary>
		private void menuItemReAssign_Click(object sender, EventArgs e)
		{
			if (ReAssign == null) {return;}
			List<int> list = new List<int>();
			lock(lockObject)
			{
				foreach(DataGridViewRow row in grid.SelectedRows)
				{
					ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
					if (status != null && status.Online == false)
					{
						list.Add(status.DeviceAddr);
					}
				}
			}
			foreach(int deviceAddr in list)
			{
				ReAssign(this, new DeviceActionEventArgs(deviceAddr));
			}
		}

		/// <summary>
		/// Follows the same collect-then-raise pattern as menuItemReAssign_Click, but it includes
		/// every selected device whatever its online state.
		/// </summary>
		private void menuItemResetWindowPositions_Click(object sender, EventArgs e)
		{
			if (Reset == null) {return;}
			List<int> list = new List<int>();
			lock(lockObject)
			{
				foreach(DataGridViewRow row in grid.SelectedRows)
				{
					ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
					if (status != null)
					{
						list.Add(status.DeviceAddr);
					}
				}
			}
			foreach(int deviceAddr in list)
			{
				Reset(this, new DeviceActionEventArgs(deviceAddr));
			}
		}

		private void menuItemResetSpeakerPositions_Click(object sender, EventArgs e)
		{
			if (ResetSpeaker == null) {return;}
			List<int> list = new List<int>();
			lock(lockObject)
			{
				foreach(DataGridViewRow row in grid.SelectedRows)
				{
					ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
					if (status != null)
					{
						list.Add(status.DeviceAddr);
					}
				}
			}
			foreach(int deviceAddr in list)
			{
				ResetSpeaker(this, new DeviceActionEventArgs(deviceAddr));
			}
		}

		/// <summary>
		/// Offers every address from 1 to 254 that no row in the grid uses, plus the device's own
		/// current address. For example, if the rows use 1, 2 and 5 and row 2 is selected, the
		/// dialog gets 2, 3, 4, 6 … 254. ChangeId is raised only when the dialog returns OK with a
		/// different address.
		/// </summary>
		private void menuItemCalteZaId_Click(object sender, EventArgs e)
		{
			List<int> availableDeviceAddr = new List<int>();
			List<int> takenDeviceAddr = new List<int>();
			int currentDeviceAddr = 0;
			lock(lockObject)
			{
				foreach(DataGridViewRow row in grid.Rows)
				{
					ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
					if (status != null)
					{
						takenDeviceAddr.Add(status.DeviceAddr);
					}
				}
				// When more than one row is selected, the last one in SelectedRows order wins. If
				// none is selected, currentDeviceAddr stays 0 and all free addresses are offered.
				foreach(DataGridViewRow row in grid.SelectedRows)
				{
					ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
					if (status != null)
					{
						currentDeviceAddr = status.DeviceAddr;
					}
				}
			}

			// The upper bound is exclusive, so 254 is the highest address offered. Address 0 is
			// never offered.
			for(int i=1; i<255; i++)
			{
				if (!takenDeviceAddr.Contains(i) || i==currentDeviceAddr)
				{
					availableDeviceAddr.Add(i);
				}
			}

			ChangeDeviceAddr changeDeviceAddr = new ChangeDeviceAddr(availableDeviceAddr, currentDeviceAddr, dict);
			if (changeDeviceAddr.ShowDialog() == DialogResult.OK && changeDeviceAddr.NewDeviceAddr != currentDeviceAddr && ChangeId != null)
			{
				ChangeId(this, new DeviceChangeIdEventArgs(currentDeviceAddr, changeDeviceAddr.NewDeviceAddr));
			}
		}

		/// <summary>
		/// Raises Readback for each selected device, with the addresses gathered under the lock
		/// before any event is raised.
		/// </summary>
		private void menuItemReload_Click (object sender, EventArgs e)
		{
			if (Readback == null) {return;}
			List<int> list = new List<int>();
			lock(lockObject)
			{
				foreach(DataGridViewRow row in grid.SelectedRows)
				{
					ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
					if (status != null)
					{
						list.Add(status.DeviceAddr);
					}
				}
			}
			foreach(int deviceAddr in list)
			{
				Readback(this, new DeviceActionEventArgs(deviceAddr));
			}
		}

		/// <summary>
		/// Acts on a single device only; getSelectedDeviceAddr returns 0 when nothing usable is
		/// selected, and the &gt; 0 check then suppresses the event.
		/// </summary>
		private void menuItemRename_Click (object sender, EventArgs e)
		{
			int deviceAddr = getSelectedDeviceAddr();
			if(deviceAddr > 0 && Rename != null)
			{
				Rename(this, new DeviceActionEventArgs(deviceAddr));
			}
		}

		/// <summary>
		/// Returns the address from the last selected row that holds a status in SelectedRows
		/// order, or 0 when there is none. Callers treat 0 as "no device".
		/// </summary>
		private int getSelectedDeviceAddr()
		{
			int deviceAddr = 0;
			lock(lockObject)
			{
				foreach(DataGridViewRow row in grid.SelectedRows)
				{
					ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
					if (status != null)
					{
						deviceAddr = status.DeviceAddr;
					}
				}
			}
			return deviceAddr;
		}

		/// <summary>
		/// Both menus are wired to this handler. One selected row raises ShowSettings for that
		/// address; two or more raise ShowAdvancedSettings with all selected addresses. With no
		/// selection, nothing is raised.
		/// </summary>
		private void menuItemSettings_Click(object sender, EventArgs e)
		{
			if (grid.SelectedRows.Count == 1)
			{
				int deviceAddr = getSelectedDeviceAddr();
				if(deviceAddr > 0 && ShowSettings != null)
				{
					ShowSettings(this, new DeviceActionEventArgs(deviceAddr));
				}
			}
			else if(grid.SelectedRows.Count > 1 && ShowAdvancedSettings != null)
			{
				ShowAdvancedSettings(this, new DevicesActionEventArgs(this.getSelectedDeviceAddrList()));
			}
		}

		private void MenuItemInfo_Click(object sender, EventArgs e)
		{
			int deviceAddr = getSelectedDeviceAddr();
			if(deviceAddr > 0 && ShowInfo != null)
			{
				ShowInfo(this, new DeviceActionEventArgs(deviceAddr));
			}
		}

		/// <summary>
		/// Addresses are collected before any Remove event is raised, so a handler that deletes
		/// rows, for example through RemoveDevice, does not remove them while SelectedRows is being
		/// enumerated.
		/// </summary>
		private void menuItemRemove_Click(object sender, EventArgs e)
		{
			if (Remove == null) {return;}
			List<int> list = new List<int>();
			lock(lockObject)
			{
				foreach(DataGridViewRow row in grid.SelectedRows)
				{
					ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
					if (status != null)
					{
						list.Add(status.DeviceAddr);
					}
				}
			}
			foreach(int deviceAddr in list)
			{
				Remove(this, new DeviceActionEventArgs(deviceAddr));
			}
		}

		/// <summary>
		/// Mirrors initContextMenuSingleSelect but uses different texts for reload, reset and
		/// remove. It leaves out info, address change and rename, which need exactly one device.
		/// </summary>
		private void initContextMenuMultiSelect()
		{
			ToolStripItem itemReAssign = new ToolStripMenuItem(dict.Get(289));
			ToolStripItem itemReload = new ToolStripMenuItem(dict.Get(283));
			ToolStripMenuItem itemLoadPresets = new ToolStripMenuItem(dict.Get(176));
			ToolStripMenuItem itemSavePresets = new ToolStripMenuItem(dict.Get(177));

			ToolStripMenuItem itemView = new ToolStripMenuItem(dict.Get(286));
			ToolStripItem itemShowDeviceWindow = new ToolStripMenuItem(dict.Get(303));
			ToolStripItem itemResetDeviceWindows = new ToolStripMenuItem(dict.Get(287));
			ToolStripItem itemResetSpeakerPositions = new ToolStripMenuItem(dict.Get(288));

			ToolStripItem itemRemove = new ToolStripMenuItem(dict.Get(282));
			ToolStripItem itemSettings = new ToolStripMenuItem(dict.Get(110));
			ToolStripItem itemSpeakerPresets = new ToolStripMenuItem(dict.Get(185));

			itemReAssign.Click += menuItemReAssign_Click;
			itemReload.Click += menuItemReload_Click;
			itemRemove.Click += menuItemRemove_Click;
			itemSpeakerPresets.Click += menuItemSpeakerPresets_Click;
			itemSettings.Click += menuItemSettings_Click;

			itemLoadPresets.Click += menuItemLoadPresets_Click;
			itemSavePresets.Click += menuItemSavePresets_Click;

			itemView.DropDownItems.Add(itemShowDeviceWindow);
			itemShowDeviceWindow.Click += menuItemShowDeviceWindow_Click;
			itemResetDeviceWindows.Click += menuItemResetWindowPositions_Click;
			itemResetSpeakerPositions.Click += menuItemResetSpeakerPositions_Click;
			itemView.DropDownItems.Add(itemResetDeviceWindows);
			itemView.DropDownItems.Add(itemResetSpeakerPositions);


			contextMenuMultiSelect.Items.Add(itemReAssign);
			contextMenuMultiSelect.Items.Add(itemReload);
			contextMenuMultiSelect.Items.Add(new ToolStripSeparator());
			contextMenuMultiSelect.Items.Add(itemLoadPresets);
			contextMenuMultiSelect.Items.Add(itemSavePresets);
			contextMenuMultiSelect.Items.Add(new ToolStripSeparator());
			contextMenuMultiSelect.Items.Add(itemView);
			contextMenuMultiSelect.Items.Add(new ToolStripSeparator());
			contextMenuMultiSelect.Items.Add(itemRemove);
			contextMenuMultiSelect.Items.Add(itemSettings);
			contextMenuMultiSelect.Items.Add(itemSpeakerPresets);
		}

		/// <summary>
		/// Raises Show once for each selected device, using the addresses gathered under the lock.
		/// </summary>
		private void menuItemShowDeviceWindow_Click(object sender, EventArgs e)
		{
			if (Show == null) {return;}
			List<int> list = new List<int>();
			lock(lockObject)
			{
				foreach(DataGridViewRow row in grid.SelectedRows)
				{
					ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
					if (status != null)
					{
						list.Add(status.DeviceAddr);
					}
				}
			}
			foreach(int deviceAddr in list)
			{
				Show(this, new DeviceActionEventArgs(deviceAddr));
			}
		}

		/// <summary>
		/// Unlike the per-device events, SavePresets and LoadPresets receive all selected addresses
		/// in one event, and the list may be empty.
		/// </summary>
		private void menuItemSavePresets_Click(object sender, EventArgs e)
		{
			if (SavePresets != null)
			{
				SavePresets(this, new DevicesActionEventArgs(this.getSelectedDeviceAddrList()));
			}
		}

		private void menuItemLoadPresets_Click(object sender, EventArgs e)
		{
			if (LoadPresets != null)
			{
				LoadPresets(this, new DevicesActionEventArgs(this.getSelectedDeviceAddrList()));
			}
		}

		/// <summary>
		/// Collects the address of every selected row that holds a status, in SelectedRows order.
		/// Rows without a status are skipped, so the list may be shorter than the selection or
		/// empty.
		/// </summary>
		private List<int> getSelectedDeviceAddrList()
		{
			List<int> list = new List<int>();
			lock(lockObject)
			{
				foreach(DataGridViewRow row in grid.SelectedRows)
				{
					ComDeviceStatus status = row.Cells[0].Value as ComDeviceStatus;
					if (status != null)
					{
						list.Add(status.DeviceAddr);
					}
				}
			}
			return list;
		}

		private void menuItemSpeakerPresets_Click(object sender, EventArgs e)
		{
			if (ManageSpeakerPresets != null)
			{
				ManageSpeakerPresets(this, new DevicesActionEventArgs(getSelectedDeviceAddrList()));
			}
		}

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
			// Full-row selection is what fills SelectedRows, which every menu handler and
			// grid_MouseClick read. MultiSelect is what allows the multi-selection menu to appear.
			grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			grid.MultiSelect = true;
			grid.AllowUserToOrderColumns = true;
			grid.RowHeadersVisible = false;
			grid.AllowUserToResizeRows = false;
			grid.AllowUserToResizeColumns = true;
			grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

			// Needed because the cells hold ComDeviceStatus objects; grid_SortCompare supplies the
			// order for each column.
			grid.SortCompare += new DataGridViewSortCompareEventHandler(this.grid_SortCompare);
			grid.MouseClick += grid_MouseClick;
		}

		/// <summary>
		/// Only a right click opens a menu, and which menu depends on the current selection count.
		/// With no rows selected, no menu is shown.
		/// </summary>
		void grid_MouseClick(object sender, MouseEventArgs e)
		{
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
		/// Overrides the default sort comparer
		/// </summary>
		private void grid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			// Each branch handles one column. It sets Handled only when both values are status
			// objects; otherwise the grid falls back to its default comparison. Most branches
			// break ties by device address, so equal values keep a stable, readable order.
			if(e.Column == cnId)
			{
				ComDeviceStatus row1 = e.CellValue1 as ComDeviceStatus;
				ComDeviceStatus row2 = e.CellValue2 as ComDeviceStatus;
				if (row1 != null && row2 != null)
				{
					e.SortResult = row1.DeviceAddr - row2.DeviceAddr;
					e.Handled = true;
				}
			}else if(e.Column == cnReadback)
			{
				ComDeviceStatus row1 = e.CellValue1 as ComDeviceStatus;
				ComDeviceStatus row2 = e.CellValue2 as ComDeviceStatus;
				if (row1 != null && row2 != null)
				{
					e.SortResult = row1.DataTypeEmulation.ReadbackStatus - row2.DataTypeEmulation.ReadbackStatus;
					e.Handled = true;
				}
			}else if(e.Column == cnVersion)
			{
				ComDeviceStatus row1 = e.CellValue1 as ComDeviceStatus;
				ComDeviceStatus row2 = e.CellValue2 as ComDeviceStatus;
				if (row1 != null && row2 != null)
				{
					// Packs the three version parts into one number so they compare at once, for
					// example 1.2.3 gives 65536 + 512 + 3 = 66051 and 1.10.0 gives 68096, so
					// 1.10.0 sorts after 1.2.3. The order is exact only while the second and third
					// parts stay below 256.
					int version1 = row1.DataTypeEmulation.Version[0] * 65536 + row1.DataTypeEmulation.Version[1] * 256 + row1.DataTypeEmulation.Version[2];
					int version2 = row2.DataTypeEmulation.Version[0] * 65536 + row2.DataTypeEmulation.Version[1] * 256 + row2.DataTypeEmulation.Version[2];
					e.SortResult = version1 - version2;
					e.Handled = true;
				}
			}else if(e.Column == cnNode)
			{
				ComDeviceStatus row1 = e.CellValue1 as ComDeviceStatus;
				ComDeviceStatus row2 = e.CellValue2 as ComDeviceStatus;
				if (row1 != null && row2 != null)
				{
					// String.Compare gives the primary order; when the two nodes are identical
					// strings, the address decides instead.
					e.SortResult = String.Compare(row1.Node, row2.Node);
					if (row1.Node == row2.Node)
					{
						e.SortResult = row1.DeviceAddr - row2.DeviceAddr;
					}
					e.Handled = true;
				}
			}else if(e.Column == cnNetwork)
			{
				ComDeviceStatus row1 = e.CellValue1 as ComDeviceStatus;
				ComDeviceStatus row2 = e.CellValue2 as ComDeviceStatus;
				if (row1 != null && row2 != null)
				{
					// Online devices sort before offline ones. SortResult is still 0 when both
					// share the same state, so the address check below then decides. For example,
					// two offline devices at 7 and 3 give 4, which puts 3 first.
					if (row1.Online == true && row2.Online == false)
					{
						e.SortResult = -1;
					}
					else if (row1.Online == false && row2.Online == true)
					{
						e.SortResult = 1;
					}
					if (e.SortResult == 0)
					{
						e.SortResult = row1.DeviceAddr - row2.DeviceAddr;
					}
					e.Handled = true;
				}
			}else if(e.Column == cnHardware)
			{
				ComDeviceStatus row1 = e.CellValue1 as ComDeviceStatus;
				ComDeviceStatus row2 = e.CellValue2 as ComDeviceStatus;
				if (row1 != null && row2 != null)
				{
					// Orders by the numeric value of the hardware status id, then by address when
					// the ids match.
					e.SortResult = row1.GetHwStatusId() - row2.GetHwStatusId();
					if (e.SortResult == 0)
					{
						e.SortResult = row1.DeviceAddr - row2.DeviceAddr;
					}
					e.Handled = true;
				}
			}else if(e.Column == cnName)
			{
				ComDeviceStatus row1 = e.CellValue1 as ComDeviceStatus;
				ComDeviceStatus row2 = e.CellValue2 as ComDeviceStatus;
				if (row1 != null && row2 != null)
				{
					e.SortResult = String.Compare(row1.DeviceAlias, row2.DeviceAlias);
					if (row1.DeviceAlias == row2.DeviceAlias)
					{
						e.SortResult = row1.DeviceAddr - row2.DeviceAddr;
					}
					e.Handled = true;
				}
			}else if(e.Column == cnDevice)
			{
				ComDeviceStatus row1 = e.CellValue1 as ComDeviceStatus;
				ComDeviceStatus row2 = e.CellValue2 as ComDeviceStatus;
				if (row1 != null && row2 != null)
				{
					e.SortResult = String.Compare(row1.DeviceName, row2.DeviceName);
					if (row1.DeviceName == row2.DeviceName)
					{
						e.SortResult = row1.DeviceAddr - row2.DeviceAddr;
					}
					e.Handled = true;
				}
			}else if(e.Column == cnPing)
			{
				ComDeviceStatus row1 = e.CellValue1 as ComDeviceStatus;
				ComDeviceStatus row2 = e.CellValue2 as ComDeviceStatus;
				if (row1 != null && row2 != null)
				{
					// Ping values are compared numerically. Devices without a ping reading show
					// "-" in their cell but still sort by their stored value.
					e.SortResult = row1.Ping - row2.Ping;
					if (e.SortResult == 0)
					{
						e.SortResult = row1.DeviceAddr - row2.DeviceAddr;
					}
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Sets each column's header, fill weight and minimum width. In Fill mode, visible columns
		/// share the grid width in proportion to their weights. With all nine shown, the weights
		/// add up to 590, so the device column gets 80/590 of the width, but never less than 80
		/// pixels.
		/// </summary>
		private void initColumns()
		{
			cnDevice.HeaderText = dict.Get(91);
			cnDevice.FillWeight = 80;
			cnDevice.MinimumWidth = 80;

			cnName.HeaderText = dict.Get(92);
			cnName.FillWeight = 80;
			cnName.MinimumWidth = 80;

			cnId.HeaderText = dict.Get(93);
			cnId.FillWeight = 20;
			cnId.MinimumWidth = 20;

			cnVersion.HeaderText = dict.Get(94);
			cnVersion.FillWeight = 60;
			cnVersion.MinimumWidth = 60;

			cnNetwork.HeaderText = dict.Get(95);
			cnNetwork.FillWeight = 60;
			cnNetwork.MinimumWidth = 60;

			cnHardware.HeaderText = dict.Get(96);
			cnHardware.FillWeight = 60;
			cnHardware.MinimumWidth = 60;

			cnReadback.HeaderText = dict.Get(98);
			cnReadback.FillWeight = 55;
			cnReadback.MinimumWidth = 55;

			// The only header that does not come from dict.
			cnPing.HeaderText = "Ping";
			cnPing.FillWeight = 55;
			cnPing.MinimumWidth = 55;

			cnNode.HeaderText = dict.Get(298);
			cnNode.FillWeight = 120;
			cnNode.MinimumWidth = 120;

			// The order of this array is the left-to-right column order, and its length must match
			// the value count in AddDevice.
			DataGridViewColumn[] cols = {cnDevice, cnName, cnId, cnVersion, cnNetwork, cnHardware, cnReadback, cnPing, cnNode};
			foreach (DataGridViewColumn c in cols)
			{
				c.ReadOnly = true;
				c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			}
			grid.Columns.AddRange(cols);
		}
		#endregion



		/// <summary>
		/// Removes a device from the list
		/// </summary>
		/// <param name="deviceAddr">The device address</param>
		public void RemoveDevice(int deviceAddr)
		{
			// Matching rows are gathered first and removed afterwards, because removing from
			// grid.Rows while enumerating it would invalidate the enumeration. Every row with the
			// address is removed, including duplicates. An unknown address removes nothing.
			List<DataGridViewRow> list = new List<DataGridViewRow>();
			lock(lockObject)
			{
				foreach(DataGridViewRow row in grid.Rows)
				{
					ComDeviceStatus s = row.Cells[0].Value as ComDeviceStatus;
					if (s != null && s.DeviceAddr == deviceAddr)
					{
						list.Add(row);
					}
				}
				foreach(DataGridViewRow row in list)
				{
					grid.Rows.Remove(row);
				}
			}
		}


		#region DataGridViewColumns
		/// <summary>
		/// Each column class sets a custom cell template, so every row the grid creates gets the
		/// matching painting cell for that column.
		/// </summary>
		public class DataGridViewDeviceColumn : DataGridViewTextBoxColumn
		{
			public DataGridViewDeviceColumn()
			{
				this.CellTemplate = new DataGridViewDeviceCell();
			}
		}

		public class DataGridViewNameColumn : DataGridViewTextBoxColumn
		{
			public DataGridViewNameColumn()
			{
				this.CellTemplate = new DataGridViewNameCell();
			}
		}

		public class DataGridViewDeviceAddrColumn : DataGridViewTextBoxColumn
		{
			public DataGridViewDeviceAddrColumn()
			{
				this.CellTemplate = new DataGridViewDeviceAddrCell();
			}
		}

		public class DataGridViewVersionColumn : DataGridViewTextBoxColumn
		{
			public DataGridViewVersionColumn()
			{
				this.CellTemplate = new DataGridViewVersionCell();
			}
		}

		public class DataGridViewNetworkColumn : DataGridViewTextBoxColumn
		{
			public DataGridViewNetworkColumn()
			{
				this.CellTemplate = new DataGridViewNetworkCell();
			}
		}

		public class DataGridViewHardwareColumn : DataGridViewTextBoxColumn
		{
			public DataGridViewHardwareColumn()
			{
				this.CellTemplate = new DataGridViewHardwareCell();
			}
		}

		public class DataGridViewReadbackColumn : DataGridViewTextBoxColumn
		{
			public DataGridViewReadbackColumn()
			{
				this.CellTemplate = new DataGridViewReadbackCell();
			}
		}

		public class DataGridViewPingColumn : DataGridViewTextBoxColumn
		{
			public DataGridViewPingColumn()
			{
				this.CellTemplate = new DataGridViewPingCell();
			}
		}

		public class DataGridViewNodeColumn : DataGridViewTextBoxColumn
		{
			public DataGridViewNodeColumn()
			{
				this.CellTemplate = new DataGridViewNodeCell();
			}
		}
		#endregion

		#region DataGridViewCells
		/// <summary>
		/// Base for all custom cells. A paint call must run prepareBounds first, then
		/// prepareCellText (which reads width), then drawCellText; drawFillRectangle also needs
		/// prepareBounds. The fields hold the layout of the paint currently in progress.
		/// </summary>
		public class DataGridViewDeviceListCell : DataGridViewTextBoxCell
		{
			protected string cellText= "";
			protected int pad = 2;

			protected int cellTextWidth;
			protected int cellTextHeight;
			protected int x;
			protected int y;
			protected int width;
			protected int height;

			private SolidBrush brush = new SolidBrush(Color.White);
			private SolidBrush textBrush = new SolidBrush(Color.Black);

			private Font font;

			protected void prepareBounds(Rectangle cellBounds)
			{
				// Insets the drawing area by pad on each side and one more pixel for the grid
				// line. For example, a 100×22 cell at (0,0) gives x=2, y=2, width=95 and
				// height=17.
				x = cellBounds.Left + pad;
				y = cellBounds.Top + pad;
				width = cellBounds.Width - pad * 2 - 1;
				height = cellBounds.Height - pad * 2 - 1;
			}

			protected void prepareCellText(string text, DataGridViewCellStyle cellStyle)
			{
				font = cellStyle.Font;
				cellText = text;

				cellTextWidth = TextRenderer.MeasureText(cellText, font).Width;
				cellTextHeight = TextRenderer.MeasureText(cellText, font).Height;

				bool shortened = false;
				// Drops one character at a time and measures the shortened text with the ellipsis
				// attached until it fits within width minus twice pad. For example, with width 95,
				// the text must measure at most 91 pixels. The loop stops at one character, so
				// very narrow cells can still overflow, and the ellipsis is added only if at least
				// one character was removed.
				while(cellTextWidth + 2 * pad> width)
				{
					if (cellText.Length <= 1) {break;}
					cellText = cellText.Substring(0, cellText.Length -1);
					cellTextWidth = TextRenderer.MeasureText(cellText + "…", font).Width;
					shortened = true;
				}
				if (shortened) {cellText += "…";}
				// The text colour follows the cell's selection state, so text stays readable on
				// the selection background.
				if (this.Selected)
				{
					textBrush.Color = cellStyle.SelectionForeColor;
				}
				else
				{
					textBrush.Color = cellStyle.ForeColor;
				}
			}

			protected void drawFillRectangle(Graphics graphics, Color color)
			{
				brush.Color = color;
				graphics.FillRectangle(brush, x, y, width, height);
			}

			protected void drawCellText(Graphics graphics)
			{
				// Centres the text in the padded area. For example, width 95 and text width 41 put
				// the text 27 pixels right of x.
				graphics.DrawString(cellText, font, textBrush, x + (width - cellTextWidth) / 2, y + (height - cellTextHeight)/2 );
			}
		}

		public class DataGridViewDeviceCell : DataGridViewDeviceListCell
		{
			private Pen lockPen = new Pen(Color.Black, 2);
			private SolidBrush lockBrush = new SolidBrush(Color.Black);

			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				ComDeviceStatus status = this.Value as ComDeviceStatus;
				if (status == null) {return;}

				// The base paint draws the standard background and border, with the error icon
				// masked out; the custom text is drawn on top afterwards.
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ErrorIcon);
				this.prepareBounds(cellBounds);
			
				this.prepareCellText(status.DeviceName, cellStyle);
				this.drawCellText(graphics);

				// A lock symbol is drawn at the left edge of locked devices, orange when the user
				// may still load presets and red otherwise.
				if (status.Locked)
				{
					if (status.AllowUserPresetLoading == true)
					{
						lockPen.Color = CalteZaColor.Orange;
						lockBrush.Color = CalteZaColor.Orange;
					}
					else
					{
						lockPen.Color = CalteZaColor.Red;
						lockBrush.Color = CalteZaColor.Red;
					}
					// The symbol scales with the cell. Integer division gives 4 for height 17, so
					// the shackle ellipse is 8×10 at (x+4, y+3) and the body is an 11×8 rectangle
					// starting at y+9, ending at the bottom of the padded area.
					float lockRadius= height / 4;
					// Anti-aliasing is switched on only for the curved shackle and reset to
					// Default right after, so later drawing with this Graphics is not affected.
					graphics.SmoothingMode = SmoothingMode.AntiAlias;
					graphics.DrawEllipse(lockPen, x + lockRadius, y + lockRadius - 1, lockRadius * 2, lockRadius * 2 +2);
					graphics.SmoothingMode = SmoothingMode.Default;
					graphics.FillRectangle(lockBrush, x + lockRadius - 1, y + lockRadius * 2 + 1, lockRadius * 2 + 3, lockRadius * 2);
				}
			}
		}

		public class DataGridViewNameCell : DataGridViewDeviceListCell
		{
			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				ComDeviceStatus status = this.Value as ComDeviceStatus;
				if (status == null) {return;}

				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ErrorIcon);
				this.prepareBounds(cellBounds);
			
				this.prepareCellText(status.DeviceAlias, cellStyle);
				this.drawCellText(graphics);
			}
		}

		public class DataGridViewDeviceAddrCell : DataGridViewDeviceListCell
		{
			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				ComDeviceStatus status = this.Value as ComDeviceStatus;
				if (status == null) {return;}

				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ErrorIcon);
				this.prepareBounds(cellBounds);
			
				status.GetStatusId();
				this.prepareCellText(status.DeviceAddr.ToString(), cellStyle);
				this.drawCellText(graphics);
			}
		}

		public class DataGridViewVersionCell : DataGridViewDeviceListCell
		{
			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				ComDeviceStatus status = this.Value as ComDeviceStatus;
				if (status == null) {return;}

				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ErrorIcon);
				this.prepareBounds(cellBounds);
				// An orange fill marks firmware that FirmwareVersionOk rejects. It is drawn before
				// the text so the version string stays on top.
				if (!status.FirmwareVersionOk())
				{
					this.drawFillRectangle(graphics, CalteZaColor.Orange);
				}
				this.prepareCellText(status.VersionString, cellStyle);
				this.drawCellText(graphics);
			}
		}

		public class DataGridViewNetworkCell : DataGridViewDeviceListCell
		{
			private ComDeviceStatus status;
			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				this.status = this.Value as ComDeviceStatus;
				if (this.status == null) {return;}

				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ErrorIcon);
				this.prepareBounds(cellBounds);
				// Status id 0, 1 and 2 map to green "Online", orange "Check" and red "Offline".
				// Any other id gives a white fill and empty text.
				int id = status.GetStatusId();
				this.drawFillRectangle(graphics, getSignalColor(id));
			
				string signalText = getText(id);
				this.prepareCellText(signalText, cellStyle);
				this.drawCellText(graphics);
			}

			private string getText(int index)
			{
				switch(index)
				{
					case 0: return "Online";
					case 1: return "Check";
					case 2: return "Offline";
					default: return "";
				}
			}
			private Color getSignalColor(int index)
			{
				switch(index)
				{
					case 0: return CalteZaColor.Green;
					case 1: return CalteZaColor.Orange;
					case 2: return CalteZaColor.Red;
					default: return Color.White;
				}
			}
		}

		public class DataGridViewHardwareCell : DataGridViewDeviceListCell
		{
			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				ComDeviceStatus status = this.Value as ComDeviceStatus;
				if (status == null) {return;}

				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ErrorIcon);     
				this.prepareBounds(cellBounds);

				// Devices without hardware controls show "-" with no fill. With controls, Unknown
				// shows "loading..." with no fill, Ok and Warning get green and orange, and any
				// other status counts as red "Failure".
				string text= "-";
				if (status.HwControlsAvailable)
				{
					if (status.GetHwStatusId() == HwStatusId.Unknown)
					{
						text = "loading...";
					}
					else if (status.GetHwStatusId() == HwStatusId.Ok)
					{
						this.drawFillRectangle(graphics, CalteZaColor.Green);
						text = "OK";
					}
					else if (status.GetHwStatusId() == HwStatusId.Warning)
					{
						this.drawFillRectangle(graphics, CalteZaColor.Orange);
						text = "Check";
					}
					else
					{
						this.drawFillRectangle(graphics, CalteZaColor.Red);
						text = "Failure";
					}
				}
				this.prepareCellText(text, cellStyle);
				this.drawCellText(graphics);
			}
		}

		public class DataGridViewReadbackCell : DataGridViewDeviceListCell
		{
			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				ComDeviceStatus status = this.Value as ComDeviceStatus;
				if (status == null) {return;}

				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ErrorIcon);
				this.prepareBounds(cellBounds);

				// The outline is drawn one pixel smaller than the area so its stroke stays inside
				// it.
				graphics.DrawRectangle(new Pen(CalteZaColor.Blue), x, y, width - 1, height - 1); 
				// Treats ReadbackStatus as a percentage of the padded width. For example, width 95
				// and status 40 give round(38.0) = 38 pixels, and at 100 the bar fills the whole
				// width.
				int barWidth = (int)Math.Round((double)width / 100 * status.DataTypeEmulation.ReadbackStatus);
				graphics.FillRectangle(new SolidBrush(CalteZaColor.Blue), x, y, barWidth, height);

				string text = status.DataTypeEmulation.ReadbackStatusString;
				this.prepareCellText(text, cellStyle);
				this.drawCellText(graphics);
			}
		}

		public class DataGridViewPingCell : DataGridViewDeviceListCell
		{
			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				ComDeviceStatus status = this.Value as ComDeviceStatus;
				if (status == null) {return;}

				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ErrorIcon);
				this.prepareBounds(cellBounds);

				int ping = status.Ping;
				string text = "-";
				// Zero or negative ping values show "-"; for example, 12 shows "12ms".
				if (ping >0)
				{
					text = String.Format("{0}ms", ping);
				}
				this.prepareCellText(text, cellStyle);
				this.drawCellText(graphics);
			}
		}

		public class DataGridViewNodeCell : DataGridViewDeviceListCell
		{
			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				ComDeviceStatus status = this.Value as ComDeviceStatus;
				if (status == null) {return;}

				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ErrorIcon);
				this.prepareBounds(cellBounds);

				this.prepareCellText(status.Node, cellStyle);
				this.drawCellText(graphics);
			}
		}
		#endregion

		/// <summary>
		/// Overrides the default DataGridView to enable double buffering
		/// </summary>
		internal class DeviceListGrid : DataGridView
		{ 
			public DeviceListGrid() : base()
			{
				// DoubleBuffered is protected on DataGridView, so a subclass is the way to set it.
				// It reduces flicker while the custom cells repaint.
				DoubleBuffered = true;
			}
		}
	}
}
