/*
 * Shows a dialog grid in which each row is one group-routing channel and four cells hold that
 * channel's input routings. The user can switch routing on or off, set or shift gain, and set
 * polarity for every selected cell at once. On Load the grid is built, each channel's Routing
 * entries are matched to input columns by FunctionIndex, and the form subscribes to NewData on
 * every Signals and Routing object. Those events only raise a flag, and the timer repaints the
 * grid on its next tick when the flag is set, so a burst of updates costs one repaint. Keys, the
 * right-click menu and the On/Off buttons all lead to the same setRouting, setGain, changeGain and
 * setPolarity methods, which write straight into the Routing objects, and closing the form removes
 * the event handlers again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Calderix.GUI;
using Calderix.Communication.Types;

namespace CalveZa
{
	public class GroupRouting : Form
	{
		/// <summary>
		/// Gives the localized texts, by numeric id, for the title, buttons, menu items and column
		/// headers.
		/// </summary>
		private Dict dict;
		/// <summary>
		/// Row arrays and column creation both rely on this count: cell indices 0..3 are inputs and
		/// 4..6 are the fixed columns.
		/// </summary>
		private const int NUM_INPUTS = 4;
		/// <summary>
		/// The caller's list itself is kept, so the Routing objects edited here are the caller's,
		/// and the same list drives subscribing in Load and unsubscribing in OnFormClosed.
		/// </summary>
		private List<GroupRouting.GroupRoutingChannel> groupRouting;
		private DataGridViewTextBoxColumn cnChannelName;
		private DataGridViewTextBoxColumn cnChannelNumber;
		private DataGridViewTextBoxColumn cnDeviceAddr;
		/// <summary>
		/// Created in Load rather than in InitializeComponent, then placed in the split's upper
		/// panel.
		/// </summary>
		private GroupRouting.GroupRoutingGrid grid;
		private IContainer components;
		private SplitContainer split;
		private Button buttonClose;
		private Timer gridRefresh;
		private Button buttonOff;
		private Button buttonOn;
		/// <summary>
		/// Filled once by initContextMenu and shown both by right-click and by the Apps key.
		/// </summary>
		private ContextMenuStrip menu = new ContextMenuStrip();
		/// <summary>
		/// Starts true so the first timer tick after Load repaints; newData sets it and
		/// gridRefresh_Tick clears it.
		/// </summary>
		private bool refreshRequest = true;

		/// <summary>
		/// Only stores references; nothing is built or subscribed until the Load event, which reads
		/// both fields.
		/// </summary>
		public GroupRouting(List<GroupRouting.GroupRoutingChannel> groupRouting, Dict dict)
		{
			this.dict = dict;
			this.InitializeComponent();
			this.groupRouting = groupRouting;
		}

		/// <summary>
		/// Builds the grid in a fixed order: initGrid configures it, initColumns adds the input
		/// columns before the fixed ones, then rows are added and handlers attached. The timer
		/// starts last, after every subscription is in place.
		/// </summary>
		private void GroupRouting_Load(object sender, EventArgs e)
		{
			this.grid = new GroupRouting.GroupRoutingGrid();
			this.initGrid();
			this.initColumns();
			this.grid.Parent = this.split.Panel1;
			base.Text = this.dict.Get(254);
			this.buttonClose.Text = this.dict.Get(150);
			this.buttonOn.Text = this.dict.Get(259);
			this.buttonOff.Text = this.dict.Get(260);
			using (List<GroupRouting.GroupRoutingChannel>.Enumerator enumerator = this.groupRouting.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					GroupRouting.GroupRoutingChannel channel = enumerator.Current;
					object[] gridRow = new object[7]; // 3 common + 4 inputs
					// The channel object itself fills the name column; the cell shows its
					// ToString, which is the channel name.
					gridRow[4] = channel;
					gridRow[5] = channel.ChannelNumber;
					gridRow[6] = channel.DeviceAddr;
					// For input column i, the Routing whose FunctionIndex is i+1 becomes the cell
					// value, e.g. FunctionIndex 3 lands in column 2, headed Input 3. With no match
					// the cell stays null, and with several matches the last one wins.
					for (int i = 0; i < NUM_INPUTS; i++)
					{
						int raoutingIndex = i+1; // channel is one-based
						foreach (Routing rao in channel.Routing)
						{
							if (rao.FunctionIndex == raoutingIndex)
							{
								gridRow[i] = new GroupRouting.ChannelGridViewInputChannelEntry(rao, channel.Signals);
							}
						}
					}
					this.grid.Rows.Add(gridRow);
					// Signal levels and routing changes only flag a refresh, and the repaint waits
					// for the timer. Each handler added here is removed in OnFormClosed.
					channel.Signals.NewData += this.newData;
					foreach (Routing rao in channel.Routing)
					{
						rao.NewData += this.newData;
					}
				}
			}
			this.initContextMenu();
			this.grid.KeyDown += this.grid_KeyDown;
			this.gridRefresh.Start();
		}

		/// <summary>
		/// Shortcuts act only with no Ctrl, Alt or Shift held, and match the letters shown on the
		/// menu items: Q on, W off, E toggle, T enter gain. The Apps key opens the menu at the
		/// mouse cursor.
		/// </summary>
		private void grid_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Modifiers != Keys.None)
				return;
			switch (e.KeyCode)
			{
				case Keys.Q:
					this.setRouting(true, false);
					break;
				case Keys.W:
					this.setRouting(false, false);
					break;
				case Keys.E:
					this.setRouting(true, true);
					break;
				case Keys.T:
					this.setGain();
					break;
				case Keys.Apps:
					this.menu.Show(Cursor.Position);
					break;
			}
		}

		/// <summary>
		/// Builds four submenus: routing, absolute gain, relative gain and polarity. Each item gets
		/// a Name that subMenuItem_Click switches on, so renaming an item here needs the matching
		/// case changed there.
		/// </summary>
		private void initContextMenu()
		{
			ToolStripMenuItem routingItem = new ToolStripMenuItem(this.dict.Get(258));
			ToolStripMenuItem routeOnItem = new ChannelList.ToolStripMenuItemWithText(this.dict.Get(259), 'Q');
			ToolStripMenuItem routeOffItem = new ChannelList.ToolStripMenuItemWithText(this.dict.Get(260), 'W');
			ToolStripMenuItem routeToggleItem = new ChannelList.ToolStripMenuItemWithText(this.dict.Get(261), 'E');
			routeOnItem.Name = "RouteOn";
			routeOffItem.Name = "RouteOff";
			routeToggleItem.Name = "RouteToggle";
			routingItem.DropDownItems.Add(routeOnItem);
			routingItem.DropDownItems.Add(routeOffItem);
			routingItem.DropDownItems.Add(routeToggleItem);

			ToolStripMenuItem gainItem = new ToolStripMenuItem(this.dict.Get(266));
			ToolStripMenuItem gainEnterValueItem = new ChannelList.ToolStripMenuItemWithText(this.dict.Get(267), 'T');
			ToolStripMenuItem gain0Item = new ToolStripMenuItem(" 0.0 dB");
			ToolStripMenuItem gainM3Item = new ToolStripMenuItem("-3.0 dB");
			ToolStripMenuItem gainM6Item = new ToolStripMenuItem("-6.0 dB");
			gainEnterValueItem.Name = "GainEnterValue";
			gain0Item.Name = "Gain0";
			gainM3Item.Name = "GainM3";
			gainM6Item.Name = "GainM6";
			gainItem.DropDownItems.Add(gainEnterValueItem);
			gainItem.DropDownItems.Add(new ToolStripSeparator());
			gainItem.DropDownItems.Add(gain0Item);
			gainItem.DropDownItems.Add(gainM3Item);
			gainItem.DropDownItems.Add(gainM6Item);

			ToolStripMenuItem changeGainItem = new ToolStripMenuItem(this.dict.Get(268));
			ToolStripMenuItem ToolStripMenuChangeGainEnterValue = new ToolStripMenuItem(this.dict.Get(267));
			ToolStripMenuItem changeGainP3Item = new ToolStripMenuItem("+3.0 dB");
			ToolStripMenuItem changeGainP1Item = new ToolStripMenuItem("+1.0 dB");
			ToolStripMenuItem changeGainM1Item = new ToolStripMenuItem("-1.0 dB");
			ToolStripMenuItem changeGainM3Item = new ToolStripMenuItem("-3.0 dB");
			ToolStripMenuChangeGainEnterValue.Name = "ChangeGainEnterValue";
			changeGainP1Item.Name = "ChangeGain1";
			changeGainP3Item.Name = "ChangeGain3";
			changeGainM1Item.Name = "ChangeGainM1";
			changeGainM3Item.Name = "ChangeGainM3";
			changeGainItem.DropDownItems.Add(ToolStripMenuChangeGainEnterValue);
			changeGainItem.DropDownItems.Add(new ToolStripSeparator());
			changeGainItem.DropDownItems.Add(changeGainP3Item);
			changeGainItem.DropDownItems.Add(changeGainP1Item);
			changeGainItem.DropDownItems.Add(changeGainM1Item);
			changeGainItem.DropDownItems.Add(changeGainM3Item);

			ToolStripMenuItem polarityItem = new ToolStripMenuItem(this.dict.Get(262));
			ToolStripMenuItem polarityNormalItem = new ToolStripMenuItem(this.dict.Get(263));
			ToolStripMenuItem polarityInvertItem = new ToolStripMenuItem(this.dict.Get(264));
			ToolStripMenuItem polarityToggleItem = new ToolStripMenuItem(this.dict.Get(265));
			polarityNormalItem.Name = "PolarityNormal";
			polarityInvertItem.Name = "PolarityInvert";
			polarityToggleItem.Name = "PolarityToggle";
			polarityItem.DropDownItems.Add(polarityNormalItem);
			polarityItem.DropDownItems.Add(polarityInvertItem);
			polarityItem.DropDownItems.Add(polarityToggleItem);

			// Handlers are attached after all items are added, because setEventForAllSubItems only
			// sees the items present when it runs.
			this.setEventForAllSubItems(gainItem);
			this.setEventForAllSubItems(changeGainItem);
			this.setEventForAllSubItems(routingItem);
			this.setEventForAllSubItems(polarityItem);
			this.menu.Items.Add(routingItem);
			this.menu.Items.Add(gainItem);
			this.menu.Items.Add(changeGainItem);
			this.menu.Items.Add(polarityItem);
		}

		/// <summary>
		/// Separators are ToolStripItems but not ToolStripMenuItems, so the type check leaves them
		/// without a Click handler.
		/// </summary>
		private void setEventForAllSubItems(ToolStripMenuItem menuItem)
		{
			foreach (ToolStripItem item in menuItem.DropDownItems)
			{
				if (item is ToolStripMenuItem)
					item.Click += subMenuItem_Click;
			}
		}

		/// <summary>
		/// Dispatches on the Name given in initContextMenu; an unknown name does nothing. The
		/// EnterValue entries open a dialog, and the others pass a fixed dB value.
		/// </summary>
		private void subMenuItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
			if (toolStripMenuItem == null)
				return;
			switch (toolStripMenuItem.Name)
			{
				case "RouteOn":
					this.setRouting(true, false);
					break;
				case "RouteOff":
					this.setRouting(false, false);
					break;
				case "RouteToggle":
					this.setRouting(true, true);
					break;
				case "GainEnterValue":
					this.setGain();
					break;
				case "Gain0":
					this.setGain(0.0);
					break;
				case "GainM3":
					this.setGain(-3.0);
					break;
				case "GainM6":
					this.setGain(-6.0);
					break;
				case "ChangeGainEnterValue":
					this.changeGain();
					break;
				case "ChangeGain3":
					this.changeGain(3.0);
					break;
				case "ChangeGain1":
					this.changeGain(1.0);
					break;
				case "ChangeGainM1":
					this.changeGain(-1.0);
					break;
				case "ChangeGainM3":
					this.changeGain(-3.0);
					break;
				case "PolarityNormal":
					this.setPolarity(false, false);
					break;
				case "PolarityInvert":
					this.setPolarity(true, false);
					break;
				case "PolarityToggle":
					this.setPolarity(true, true);
					break;
			}
		}

		/// <summary>
		/// Acts on every selected cell holding an input entry, skipping fixed columns and empty
		/// input cells. With toggle set, On is XORed with the on argument, so the toggle call
		/// passes true to flip each cell from true to false or from false to true.
		/// </summary>
		private void setRouting(bool on, bool toggle)
		{
			foreach (DataGridViewCell cell in this.grid.SelectedCells)
			{
				GroupRouting.ChannelGridViewInputChannelEntry value = cell.Value as GroupRouting.ChannelGridViewInputChannelEntry;
				if (value != null)
				{
					if (toggle)
						value.Routing.On ^= on;
					else
						value.Routing.On = on;
				}
			}
		}

		/// <summary>
		/// Opens the gain dialog with -80 and 12 passed in, and changes nothing unless it returns
		/// OK.
		/// </summary>
		private void setGain()
		{
			EnterGainValue enterGainValue = new EnterGainValue(this.dict, -80.0, 12.0);
			if (enterGainValue.ShowDialog() != DialogResult.OK)
				return;
			this.setGain(enterGainValue.Value);
		}

		/// <summary>
		/// Writes the same absolute gain into every selected entry; -3.0 from the menu sets each
		/// one to -3.0 dB whatever its old value was.
		/// </summary>
		private void setGain(double value)
		{
			foreach (DataGridViewCell cell in this.grid.SelectedCells)
			{
				GroupRouting.ChannelGridViewInputChannelEntry entry = cell.Value as GroupRouting.ChannelGridViewInputChannelEntry;
				if (entry != null)
					entry.Routing.Gain = value;
			}
		}

		/// <summary>
		/// Like setGain, but -100 and 100 are passed to the dialog and the entered value is then
		/// added as an offset.
		/// </summary>
		private void changeGain()
		{
			EnterGainValue enterGainValue = new EnterGainValue(this.dict, -100.0, 100.0);
			if (enterGainValue.ShowDialog() != DialogResult.OK)
				return;
			this.changeGain(enterGainValue.Value);
		}

		/// <summary>
		/// Adds the offset to each selected entry's current gain; a cell at -6.0 dB shifted by +3.0
		/// ends at -3.0 dB.
		/// </summary>
		private void changeGain(double value)
		{
			foreach (DataGridViewCell cell in this.grid.SelectedCells)
			{
				GroupRouting.ChannelGridViewInputChannelEntry entry = cell.Value as GroupRouting.ChannelGridViewInputChannelEntry;
				if (entry != null)
					entry.Routing.Gain += value;
			}
		}

		/// <summary>
		/// Same pattern as setRouting, applied to Inv: PolarityNormal clears it, PolarityInvert
		/// sets it, and PolarityToggle XORs with true to flip it.
		/// </summary>
		private void setPolarity(bool inv, bool toggle)
		{
			foreach (DataGridViewCell cell in this.grid.SelectedCells)
			{
				GroupRouting.ChannelGridViewInputChannelEntry value = cell.Value as GroupRouting.ChannelGridViewInputChannelEntry;
				if (value != null)
				{
					if (toggle)
						value.Routing.Inv ^= inv;
					else
						value.Routing.Inv = inv;
				}
			}
		}

		/// <summary>
		/// Shared by every Signals and Routing subscription; it only sets a flag and does no
		/// drawing itself.
		/// </summary>
		private void newData(object sender, EventArgs e)
		{
			this.refreshRequest = true;
		}

		/// <summary>
		/// The flag is cleared before Refresh, so an event raised during the repaint sets it again
		/// and causes another repaint on the next tick.
		/// </summary>
		private void gridRefresh_Tick(object sender, EventArgs e)
		{
			if (!this.refreshRequest)
				return;
			try
			{
				this.refreshRequest = false;
				this.grid.Refresh();
			}
			catch
			{
			}
		}

		/// <summary>
		/// AddRange order places the four input columns at indices 0..3 and the name, number and
		/// address columns at 4..6, matching the row arrays built in Load. Every column is
		/// read-only, so values change only through the menu, keys and buttons.
		/// </summary>
		private void initColumns()
		{
			this.cnChannelName = new DataGridViewTextBoxColumn();
			this.cnChannelNumber = new DataGridViewTextBoxColumn();
			this.cnDeviceAddr = new DataGridViewTextBoxColumn();
			this.cnChannelName.HeaderText = this.dict.Get(310);
			this.cnChannelName.FillWeight = (float)100;
			this.cnChannelName.MinimumWidth = 100;
			this.cnChannelNumber.HeaderText = this.dict.Get(308);
			this.cnChannelNumber.FillWeight = 60;
			this.cnChannelNumber.MinimumWidth = 60;
			this.cnDeviceAddr.HeaderText = this.dict.Get(73);
			this.cnDeviceAddr.FillWeight = 50;
			this.cnDeviceAddr.MinimumWidth = 50;
			// add input channels
			GroupRouting.ChannelGridViewInputChannelColumn[] ccInputColumn = new GroupRouting.ChannelGridViewInputChannelColumn[NUM_INPUTS];
			for (int i = 0; i < NUM_INPUTS; i++)
			{
				// Each input column uses the custom cell that paints routing state instead of
				// text.
				ccInputColumn[i] = new GroupRouting.ChannelGridViewInputChannelColumn();
				ccInputColumn[i].HeaderText = string.Format("Input {0}", i + 1);
				ccInputColumn[i].FillWeight = (float)80;
				ccInputColumn[i].MinimumWidth = 120;
			}
			DataGridViewColumn[] gridViewColumnArray = new DataGridViewColumn[3];
			gridViewColumnArray[0] = this.cnChannelName;
			gridViewColumnArray[1] = this.cnChannelNumber;
			gridViewColumnArray[2] = this.cnDeviceAddr;
			foreach (DataGridViewColumn item in gridViewColumnArray)
			{
                item.ReadOnly = true;
				item.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				item.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
				// The fixed columns get a gray background, while input cells keep the default and
				// paint their own blocks.
				item.DefaultCellStyle.BackColor = CalteZaColor.Gray;
			}
			foreach (DataGridViewTextBoxColumn column in ccInputColumn)
			{
				column.ReadOnly = true;
				column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			}
			this.grid.Columns.AddRange(ccInputColumn);
			this.grid.Columns.AddRange(gridViewColumnArray);
		}

		/// <summary>
		/// Cell selection with MultiSelect lets the user pick any set of input cells across rows
		/// and columns, and every action works on grid.SelectedCells.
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
			this.grid.BackgroundColor = SystemColors.Window;
			this.grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
			this.grid.MultiSelect = true;
			this.grid.AllowUserToOrderColumns = true;
			this.grid.RowHeadersVisible = false;
			this.grid.AllowUserToResizeRows = false;
			this.grid.AllowUserToResizeColumns = true;
			this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.grid.MouseClick += this.grid_MouseClick;
			this.grid.SortCompare += this.grid_SortCompare;
		}

		/// <summary>
		/// Breaks ties in the device address column by channel number, and in the channel number
		/// column by device address. When the primary values differ, Handled stays false and the
		/// grid's default comparison decides. Sorting by address, rows with address 5 and channels
		/// 3 and 1 give SortResult 3-1 = 2, so channel 1 comes first in ascending order. If a value
		/// is not a boxed int the cast throws, the exception is caught, and the default comparison
		/// is used.
		/// </summary>
		private void grid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			if (e.Column == this.cnDeviceAddr)
			{
				try
				{
					int devAddrRow1 = (int)e.CellValue1;
					int devAddrRow2 = (int)e.CellValue2;
					if (devAddrRow1 == devAddrRow2)
					{
						int channelNumRow1 = (int)this.grid[this.cnChannelNumber.Index, e.RowIndex1].Value;
						int channelNumRow2 = (int)this.grid[this.cnChannelNumber.Index, e.RowIndex2].Value;
						e.SortResult = channelNumRow1 - channelNumRow2;
						e.Handled = true;
					}
				}
				catch
				{

				}
			}
			if (e.Column == this.cnChannelNumber)
			{
				try
				{
					int channelNumRow1 = (int)e.CellValue1;
					int channelNumRow2 = (int)e.CellValue2;
					if (channelNumRow1 == channelNumRow2)
					{
						int devAddrRow1 = (int)this.grid[this.cnDeviceAddr.Index, e.RowIndex1].Value;
						int devAddrRow2 = (int)this.grid[this.cnDeviceAddr.Index, e.RowIndex2].Value;
						e.SortResult = devAddrRow1 - devAddrRow2;
						e.Handled = true;
					}
				}
				catch
				{

				}
			}
		}

		/// <summary>
		/// Only the right button opens the menu, at the click point; its actions then apply to
		/// whatever cells are selected at that moment.
		/// </summary>
		private void grid_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;
			this.menu.Show(this.grid, e.Location);
		}

		private void buttonOn_Click(object sender, EventArgs e)
		{
			this.setRouting(true, false);
		}

		private void buttonOff_Click(object sender, EventArgs e)
		{
			this.setRouting(false, false);
		}

		/// <summary>
		/// Detaches every NewData handler added in Load, so the shared Signals and Routing objects
		/// stop calling into the closed form.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			foreach (GroupRouting.GroupRoutingChannel channel in this.groupRouting)
			{
				channel.Signals.NewData -= this.newData;
				foreach (Routing rao in channel.Routing)
					rao.NewData -= this.newData;
			}
			base.OnFormClosed(e);
		}

		/// <summary>
		/// components owns gridRefresh, so disposing it also disposes the timer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out a horizontal split: Panel1 receives the grid at Load, and Panel2 keeps a fixed
		/// size and holds the On, Off and Close buttons. Close has DialogResult Cancel and is also
		/// the CancelButton, so Escape clicks it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.split = new SplitContainer();
			this.buttonOff = new Button();
			this.buttonOn = new Button();
			this.buttonClose = new Button();
			this.gridRefresh = new Timer(this.components);
			((ISupportInitialize)this.split).BeginInit();
			this.split.Panel2.SuspendLayout();
			this.split.SuspendLayout();
			this.SuspendLayout();
			this.split.BorderStyle = BorderStyle.FixedSingle;
			this.split.Dock = DockStyle.Fill;
			this.split.FixedPanel = FixedPanel.Panel2;
			this.split.Location = new Point(0, 0);
			this.split.Name = "split";
			this.split.Orientation = Orientation.Horizontal;
			this.split.Panel2.Controls.Add(this.buttonOff);
			this.split.Panel2.Controls.Add(this.buttonOn);
			this.split.Panel2.Controls.Add(this.buttonClose);
			this.split.Size = new Size(833, 457);
			this.split.SplitterDistance = 397;
			this.split.TabIndex = 1;
			this.buttonOff.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.buttonOff.Location = new Point(92, 20);
			this.buttonOff.Name = "buttonOff";
			this.buttonOff.Size = new Size(75, 23);
			this.buttonOff.TabIndex = 2;
			this.buttonOff.Text = "Off";
			this.buttonOff.UseVisualStyleBackColor = true;
			this.buttonOff.Click += this.buttonOff_Click;
			this.buttonOn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.buttonOn.Location = new Point(11, 20);
			this.buttonOn.Name = "buttonOn";
			this.buttonOn.Size = new Size(75, 23);
			this.buttonOn.TabIndex = 1;
			this.buttonOn.Text = "On";
			this.buttonOn.UseVisualStyleBackColor = true;
			this.buttonOn.Click += this.buttonOn_Click;
			this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonClose.DialogResult = DialogResult.Cancel;
			this.buttonClose.Location = new Point(745, 20);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new Size(75, 23);
			this.buttonClose.TabIndex = 0;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.gridRefresh.Tick += this.gridRefresh_Tick;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new Size(833, 457);
			this.Controls.Add(this.split);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GroupRouting";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "GroupRouting";
			this.Load += this.GroupRouting_Load;
			this.split.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.split).EndInit();
			this.split.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Holds one row's data: the ChannelName, the device address, and the Routing and Signals
		/// objects the grid edits and watches. ChannelNumber reads ChannelName.Channel, and
		/// ToString supplies the text of the name column.
		/// </summary>
		public class GroupRoutingChannel
		{
			private string name;
			private string device;
			private int deviceAddr;
			private ChannelName channelName;
			private List<Routing> routingList;
			private Signals signals;

			public GroupRoutingChannel(ChannelName channelName, int deviceAddr, string device, string name, List<Routing> routingList, Signals signals)
			{
				this.name = name;
				this.device = device;
				this.deviceAddr = deviceAddr;
				this.channelName = channelName;
				this.routingList = routingList;
				this.signals = signals;
			}

			public Signals Signals
			{
				get
				{
					return this.signals;
				}
			}

			public List<Routing> Routing
			{
				get
				{
					return this.routingList;
				}
			}

			public int ChannelNumber
			{
				get
				{
					return this.channelName.Channel;
				}
			}

			public int DeviceAddr
			{
				get
				{
					return this.deviceAddr;
				}
			}

			public override string ToString()
			{
				return this.channelName.Name;
			}
		}

		/// <summary>
		/// Cell value for one input column; it pairs a Routing with the channel's Signals so the
		/// painter can show both the settings and the live level.
		/// </summary>
		private class ChannelGridViewInputChannelEntry
		{
			private Routing routing;
			private Signals signals;

			public ChannelGridViewInputChannelEntry(Routing routing, Signals signals)
			{
				this.routing = routing;
				this.signals = signals;
			}

			/// <summary>
			/// Returns the level from Signals for this routing's FunctionIndex, or -100 when either
			/// part is null; -100 is below every meter threshold, so no segment lights.
			/// </summary>
			public int Signal
			{
				get
				{
					int signal = -100;
					if (this.signals != null && this.routing != null)
						signal = this.signals.GetInputSignal(this.routing.FunctionIndex);
					return signal;
				}
			}

			public Routing Routing
			{
				get
				{
					return this.routing;
				}
			}

			/// <summary>
			/// Paint leaves out the default foreground, so this text is not what the cell shows on
			/// screen.
			/// </summary>
			public override string ToString()
			{
				if (this.routing != null)
					return this.routing.ToString();
				return "";
			}
		}

		/// <summary>
		/// Only swaps the cell template, so every cell in the column is a
		/// ChannelGridViewInputChannelCell.
		/// </summary>
		private class ChannelGridViewInputChannelColumn : DataGridViewTextBoxColumn
		{
			public ChannelGridViewInputChannelColumn()
			{
				this.CellTemplate = new GroupRouting.ChannelGridViewInputChannelCell();
			}
		}

		private class ChannelGridViewInputChannelCell : DataGridViewTextBoxCell
		{
			private SolidBrush textBrushDefault = new SolidBrush(Color.Black);
			private SolidBrush textBrushSelected = new SolidBrush(Color.White);

			/// <summary>
			/// Paints background and border through the base class with ContentForeground masked
			/// out, so the entry's text is not drawn. It then draws, from left to right, an On/Off
			/// block that is green when on, a polarity block that is red with '-' when inverted,
			/// the gain text placed just left of the meter, and a vertical level meter at the right
			/// edge. Empty cells and entries without a Routing get only the background.
			/// </summary>
			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				GroupRouting.ChannelGridViewInputChannelEntry entry = this.Value as GroupRouting.ChannelGridViewInputChannelEntry;
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
                if (entry == null)
                    return;
                Routing routing = entry.Routing;
                if (routing == null)
					return;
				// Insets 3 px on each side; meterWidth is the width of the meter, and 2 px
				// separate it from the gain text.
				int x = cellBounds.Left + 3;
				int y = cellBounds.Top + 3;
				int width = cellBounds.Width - 6;
				int height = cellBounds.Height - 6;
				int meterWidth = 8;
				Color onColor = CalteZaColor.Gray;
				Color invColor = CalteZaColor.Gray;
				SolidBrush brush;
				if (this.Selected)
					brush = this.textBrushSelected;
				else
					brush = this.textBrushDefault;
				// Adds a plus sign only above zero: 2.5 gives +2.5 dB, 0 gives 0.0 dB and -3 gives
				// -3.0 dB.
				string gainText = "+" + routing.Gain.ToString("0.0") + " dB";
				if (routing.Gain <= 0.0)
					gainText = routing.Gain.ToString("0.0") + " dB";
				string onText;
				if (routing.On)
				{
					onText = "On";
					onColor = CalteZaColor.Green;
				}
				else
					onText = "Off";
				string invText;
				if (routing.Inv)
				{
					invText = "-";
					invColor = CalteZaColor.Red;
				}
				else
					invText = "+";
				int onWidth = 20;
				int onTextWidth = TextRenderer.MeasureText(onText, cellStyle.Font).Width;
				int onTextHeight = TextRenderer.MeasureText(onText, cellStyle.Font).Height;
				// The block is 20 px wide unless its text is wider; then it is the text width plus
				// 2. Integer division centers the text inside it.
				if (onWidth < onTextWidth)
					onWidth = onTextWidth + 2;
				graphics.FillRectangle(new SolidBrush(onColor), x, y, onWidth, height);
				graphics.DrawString(onText, cellStyle.Font, brush, (float)(x + (onWidth - onTextWidth) / 2), (float)(y + (height - onTextHeight) / 2));
				int invWidth = 20;
				int invTextWidth = TextRenderer.MeasureText(invText, cellStyle.Font).Width;
				int invTextHeight = TextRenderer.MeasureText(invText, cellStyle.Font).Height;
				if (invWidth < invTextWidth)
					invWidth = invTextWidth + 2;
				graphics.FillRectangle(new SolidBrush(invColor), x + onWidth + 2, y, invWidth, height);
				graphics.DrawString(invText, cellStyle.Font, brush, (float)(x + onWidth + 2 + (invWidth - invTextWidth) / 2), (float)(y + (height - invTextHeight) / 2));
				int gainTextWidth = TextRenderer.MeasureText(gainText, cellStyle.Font).Width;
				int gainTextHeight = TextRenderer.MeasureText(gainText, cellStyle.Font).Height;
				graphics.DrawString(gainText, cellStyle.Font, brush, (float)(x + (width - gainTextWidth) - (meterWidth + 2)), (float)(y + (height - gainTextHeight) / 2));
				int dB = entry.Signal;
				// Meter thresholds in dB, listed from bottom to top; segment i lights when the
				// signal is above the i-th value. A signal of -15 lights the bottom three segments
				// (-50, -30, -20), all green, and a signal of 7 lights segments 0..6, the top one
				// orange.
				int[] dBSignalDepthValues = new int[] { -50, -30, -20, -10, -3, 0, 6, 12 };
				int numOfSteps = dBSignalDepthValues.Length;
				// Each of the 8 segments gets height/8 pixels by integer division, and each higher
				// index is drawn one step further up from the bottom.
				int stepSize = height / numOfSteps;
				for (int i = 0; i < numOfSteps; i++)
				{
					if (dBSignalDepthValues[i] < dB)
						graphics.FillRectangle(new SolidBrush(getSignalColor(i)), x + (width - meterWidth), y + height - stepSize * i - 2, meterWidth, stepSize);
				}
			}

			/// <summary>
			/// Indices 0..4 (thresholds up to -3 dB) are green, 5 and 6 (0 and 6 dB) are orange,
			/// and 7 (12 dB) is red.
			/// </summary>
			private Color getSignalColor(int index)
			{
				if (index > 6)
					return CalteZaColor.Red;
				if (index > 4)
					return CalteZaColor.Orange;
				return CalteZaColor.Green;
			}
		}

		/// <summary>
		/// DoubleBuffered is protected on Control, so this subclass is needed to switch it on,
		/// which cuts flicker when the timer repaints the whole grid.
		/// </summary>
		private class GroupRoutingGrid : DataGridView
		{
			public GroupRoutingGrid()
			{
				this.DoubleBuffered = true;
			}
		}
	}
}
