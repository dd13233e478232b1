/*
 * Shows a modal WinForms dialog for editing the node list of a CalderixCom. A grid holds one row
 * per ComNodeInfo, and the node object itself is stored as the Status cell's value. Context menus
 * opened by right-click or the Apps key add nodes through a plugin's CreateNodesForm, remove rows,
 * toggle Enabled, and set the description or timeout offset. The Load and Save buttons read and
 * write an XML config. When the dialog closes with OK, or Apply is pressed, applyChanges writes
 * the grid to the config file, then updateNodes copies the cell values into the node objects and
 * diffs them against com.GetNodeInfoList(), asking each plugin to remove or add nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using Calderix.GUI;

namespace Calderix.Communication
{
	//**************************************************************************
	//                                                                          *
	//**************************************************************************
	
	class CalteZaConfiguration : Form
	{
		//**************************************************************************
		public class DataGridViewStatusColumn : DataGridViewTextBoxColumn
		{
			/// <summary>
			/// Column whose cells are DataGridViewStatusCell, so each row's status cell is painted
			/// by that class instead of as plain text.
			/// </summary>
			public DataGridViewStatusColumn()
			{
				// The template is cloned for every row added to the grid.
				CellTemplate = new DataGridViewStatusCell();
			}
		}
	
		//**************************************************************************
		public class DataGridViewCustomCell : DataGridViewTextBoxCell
		{
			/// <summary>
			/// Text actually drawn, which prepareCellText may shorten and end with an ellipsis.
			/// </summary>
			protected string cellText = "";
			/// <summary>
			/// Pixel size of cellText; after truncation the width is measured with the ellipsis
			/// included, while the height comes from the full text.
			/// </summary>
			protected int cellTextWidth;
			protected int cellTextHeight;
			
			/// <summary>
			/// Inset in pixels applied to each side of the cell bounds.
			/// </summary>
			protected int pad = 2;
			/// <summary>
			/// x, y, width and height are the inner rectangle computed by prepareBounds;
			/// prepareCellText and both draw methods read them, so prepareBounds must run first on
			/// each paint.
			/// </summary>
			protected int x;
			protected int y;
			protected int width;
			protected int height;
			
			/// <summary>
			/// Brushes are reused across paints; their Color is set just before each draw.
			/// </summary>
			SolidBrush brush = new SolidBrush(Color.White);
			SolidBrush textBrush = new SolidBrush(Color.Black);
			/// <summary>
			/// Taken from the cell style in prepareCellText, so prepareCellText must run before
			/// drawCellText.
			/// </summary>
			Font font;
		
			protected void prepareBounds(Rectangle cellBounds)
			{
				// Example: bounds Left 10, Top 20, Width 100, Height 22 give x 12, y 22, width 95,
				// height 17.
				x = cellBounds.Left + pad;
				y = cellBounds.Top + pad;
				width = cellBounds.Width - 2 * pad - 1;
				height = cellBounds.Height - 2 * pad- 1;
			}
			
			protected void prepareCellText(string text, DataGridViewCellStyle cellStyle)
			{
				font = cellStyle.Font;
				cellText = text;
				cellTextWidth = TextRenderer.MeasureText(cellText, font).Width;
				cellTextHeight = TextRenderer.MeasureText(cellText, font).Height;
				bool textWasTooBig = false;
				// Drops one character at a time and remeasures with the ellipsis appended, until
				// text plus both pads fits the inner width. With width 95 and pad 2, the measured
				// width must reach 91 or less.
				while (cellTextWidth + 2 * pad > width)
				{
					// Stops at one character so Substring never gets a negative length; that last
					// character may still overflow.
					if (cellText.Length <= 1)
						break;
					cellText = cellText.Substring(0, cellText.Length-1);
					cellTextWidth = TextRenderer.MeasureText(cellText+"…", font).Width;
					textWasTooBig = true;
				}
				// The ellipsis is appended once, after the loop, because the loop already measured
				// with it.
				if (textWasTooBig)
					cellText += "…";
				
				// With full-row selection a selected row selects this cell too, so the text
				// switches to the selection colour.
				if (Selected)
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
				// Centres the text inside the inset rectangle using integer halves. Example: width
				// 95 and text width 41 give an offset of 27; text wider than the inset gives a
				// negative offset.
				graphics.DrawString(
	                cellText, 
	                font, 
	                textBrush,
	                (float)(x + ((width-cellTextWidth)/2)),
	                (float)(y + ((height-cellTextHeight)/2))
            	);
			}
		}

		//**************************************************************************
		public class DataGridViewStatusCell : DataGridViewCustomCell
		{
			protected override void Paint(
                Graphics graphics, 
                Rectangle clipBounds, Rectangle cellBounds, 
                int rowIndex, DataGridViewElementStates cellState, 
                object value, object formattedValue, 
                string errorText, DataGridViewCellStyle cellStyle, 
                DataGridViewAdvancedBorderStyle advancedBorderStyle, 
                DataGridViewPaintParts paintParts)
			{
				// The value is the ComNodeInfo placed there by gridAddRow; a cell without one
				// returns before base.Paint, so nothing at all is drawn for it.
				ComNodeInfo nodeInfo = Value as ComNodeInfo;
				if (nodeInfo == null)
					return;

				// Clearing ContentForeground lets the base paint the background, border and
				// selection without also printing the value's default text.
				paintParts = paintParts & (~DataGridViewPaintParts.ContentForeground);

                base.Paint(
                	graphics, 
                	clipBounds, cellBounds, 
	                rowIndex, cellState, 
	                value, formattedValue, 
	                errorText, cellStyle, 
	                advancedBorderStyle, 
	                paintParts);
				
				// The inner rectangle is computed after the base paint and then filled over it.
				prepareBounds(cellBounds);
				
				// Defaults to red "-". Active gives green "Active"; otherwise Available gives
				// orange with "-". A disabled node keeps its colour but shows "Disabled", and
				// Waiting overrides both to orange "?". Example: an active, disabled node is green
				// "Disabled".
				string text = "-";
				Color bgColor = CalteZaColor.Red;
				if (nodeInfo.Active)
				{
					text = "Active";
					bgColor = CalteZaColor.Green;
				}
				else if (nodeInfo.Available)
				{
					bgColor = CalteZaColor.Orange;
				}

				if (!nodeInfo.Enabled)
				{
					text = "Disabled";
				}
				if (nodeInfo.Waiting)
				{
					bgColor = CalteZaColor.Orange;
					text = "?";
				}

				drawFillRectangle(graphics, bgColor);

				// Must follow prepareBounds because truncation uses the inner width.
				prepareCellText(text, cellStyle);
				drawCellText(graphics);
			}
		}
		
	
		//**************************************************************************
		// PRIVATE
	
		Dictionary <string, CalderixCom.ComPluginInfo > plugins;
		/// <summary>
		/// Path written by applyChanges; when it is null the file write is skipped.
		/// </summary>
		string calteZaConfigFileName;
		/// <summary>
		/// Source of the current node list and target of DiscoverNodes; the plugins dictionary maps
		/// plugin names to the objects that add and remove nodes.
		/// </summary>
		CalderixCom com;
	
		/// <summary>
		/// Created in the Load handler, not in InitializeComponent, so it stays null until the form
		/// loads.
		/// </summary>
		DataGridView grid;
		/// <summary>
		/// Column order must match the values array in gridAddRow and the array in initColumns:
		/// Enabled, Type, Node, Description, Timeout, Discovered, Status.
		/// </summary>
		DataGridViewCheckBoxColumn cnEnabled = new DataGridViewCheckBoxColumn();
		DataGridViewTextBoxColumn cnType = new DataGridViewTextBoxColumn();
		DataGridViewTextBoxColumn cnNode = new DataGridViewTextBoxColumn();
		DataGridViewTextBoxColumn cnDescription = new DataGridViewTextBoxColumn();
		DataGridViewTextBoxColumn cnTimeoutOffset = new DataGridViewTextBoxColumn();
		DataGridViewTextBoxColumn cnDiscovered = new DataGridViewTextBoxColumn();
		/// <summary>
		/// Holds the ComNodeInfo object; the rest of the code finds a row's node through
		/// cnStatus.Index.
		/// </summary>
		DataGridViewTextBoxColumn cnStatus = new DataGridViewStatusColumn();
		
		/// <summary>
		/// One menu per selection state (no rows, one row, several rows), chosen by the selected
		/// row count.
		/// </summary>
		ContextMenuStrip contextMenuEmptySelect = new ContextMenuStrip();
		ContextMenuStrip contextMenuSingleSelect = new ContextMenuStrip();
		ContextMenuStrip contextMenuMultiSelect = new ContextMenuStrip();
		
        private System.ComponentModel.IContainer components;
		private SplitContainer split;
		private Button buttonCancel;
		private Button buttonOk;
		private Button buttonSave;
		private Button buttonLoad;
		private OpenFileDialog openFileDialog;
		private SaveFileDialog saveFileDialog;
		private CheckBox checkBoxDiscover;
		private Button buttonApply;

		//**************************************************************************
		public CalteZaConfiguration(
						CalderixCom com,
						string calteZaConfigFileName,
						Dictionary <string, CalderixCom.ComPluginInfo > plugins,
						bool discoverNodes)
		{
			// Only stores references here; the grid and menus are built later, in the Load
			// handler.
			this.com = com;
			this.plugins = plugins;
			this.calteZaConfigFileName = calteZaConfigFileName;
			InitializeComponent();
			// Set after InitializeComponent because the checkbox is created there.
			checkBoxDiscover.Checked = discoverNodes;
		}

		//**************************************************************************
		void CalteZaConfiguration_Load(object sender, EventArgs e)
		{
			// Order matters: the grid is created and parented, then columns are added, then the
			// menus are built from plugins, and rows come last because gridAddRow needs the
			// columns.
			grid = new DataGridView();
			initGrid();
			initColumns();
			initContextMenuEmptySelect();
			initContextMenuSingleSelect();
			initContextMenuMultiSelect();
			
			addLines(com.GetNodeInfoList());
		}
			
		//**************************************************************************
		void initContextMenuEmptySelect()
		{
			ToolStripMenuItem menuItemAdd = new ToolStripMenuItem("Add");
			// Each menu builds its own Add drop-down by calling addNodeMenu.
			menuItemAdd.DropDown = addNodeMenu();
			contextMenuEmptySelect.Items.Add(menuItemAdd);
		}
		
		//**************************************************************************
		void initContextMenuSingleSelect()
		{
			ToolStripMenuItem menuItemEnable = new ToolStripMenuItem("Enable");
			ToolStripMenuItem menuItemDisable = new ToolStripMenuItem("Disable");
			ToolStripMenuItem menuItemSetDescription = new ToolStripMenuItem("Set description");
			ToolStripMenuItem menuItemSetTimeoutOffset = new ToolStripMenuItem("Set timeout offset");
			ToolStripMenuItem menuItemAdd = new ToolStripMenuItem("Add");
			ToolStripMenuItem menuItemRemove = new ToolStripMenuItem("Remove");
			
			menuItemEnable.Click += new EventHandler(menuItemEnable_Click);
			menuItemDisable.Click += new EventHandler(menuItemDisable_Click);
			menuItemSetDescription.Click += new EventHandler(menuItemSetDescription_Click);
			menuItemSetTimeoutOffset.Click += new EventHandler(menuItemSetTimeoutOffset_Click);
			menuItemRemove.Click += new EventHandler(menuItemRemove_Click);
			
			menuItemAdd.DropDown = addNodeMenu();
			
			contextMenuSingleSelect.Items.Add(menuItemEnable);
			contextMenuSingleSelect.Items.Add(menuItemDisable);
			contextMenuSingleSelect.Items.Add(new ToolStripSeparator());
			contextMenuSingleSelect.Items.Add(menuItemSetDescription);
			contextMenuSingleSelect.Items.Add(menuItemSetTimeoutOffset);
			contextMenuSingleSelect.Items.Add(new ToolStripSeparator());
			contextMenuSingleSelect.Items.Add(menuItemAdd);
			contextMenuSingleSelect.Items.Add(menuItemRemove);
		}
		
		
		//**************************************************************************
		ToolStripDropDown addNodeMenu()
		{
			// A menu drop-down: under Mono a plain ToolStripDropDown cuts the item texts.
			ToolStripDropDown dropMenu = new ToolStripDropDownMenu();
			// One item per plugin name in dictionary order; the ComPluginInfo goes into Tag for
			// menuItemAddNode_Click.
			foreach (string name in plugins.Keys)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(name);
				item.Tag = plugins[name];
				item.Click += new EventHandler(menuItemAddNode_Click);
				dropMenu.Items.Add(item);
			}
			return dropMenu;
		}
		
		//**************************************************************************
		void menuItemAddNode_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			if (item == null)
				return;
				
			CalderixCom.ComPluginInfo plugin = item.Tag as CalderixCom.ComPluginInfo;
			if (plugin == null)
				return;
				
			// The plugin's CreateNodesForm returns the candidate nodes; each one is merged with
			// existing nodes and checked against the grid.
			List<ComNodeInfo> newNodeList = plugin.Plugin.CreateNodesForm();
			List<ComNodeInfo> origNodeList = com.GetNodeInfoList();
			
			foreach (ComNodeInfo nodeInfo in newNodeList)
			{
				ComNodeInfo newNodeInfo = nodeInfo;
				// Enables the plugin's node; if an equal existing node is found below, that one is
				// used instead and keeps its own Enabled value.
				nodeInfo.Enabled = true;
				
				//******************************************************************
				// alte configuration uebernehmen
				//******************************************************************
				foreach(ComNodeInfo orig in origNodeList)
				{
					// Reuses the node object already known to com when IsEqualNode matches, so
					// live status carries over; with several matches the last one wins.
					if (orig.IsEqualNode(newNodeInfo))
					{
						newNodeInfo = orig;
					}
				}
				
				//******************************************************************
				// diese ist schon im grid eingetragen?
				//******************************************************************
				foreach (DataGridViewRow row in grid.Rows)
				{
					// Skips a candidate that already has an equal node in the grid. Equal
					// candidates within one batch are added only once, because the first one adds
					// a row.
					ComNodeInfo gridInfo = row.Cells[cnStatus.Index].Value as ComNodeInfo;
					if (gridInfo != null)
					{
						if (gridInfo.IsEqualNode(newNodeInfo))
							newNodeInfo = null;
					}
				}
				
				if (newNodeInfo == null)
					continue;
				
				//******************************************************************
				int rowIndex = gridAddRow(newNodeInfo);
				// The description comes from the plugin's node, even when an existing node object
				// was reused.
				grid.Rows[rowIndex].Cells[cnDescription.Index].Value = nodeInfo.Description;
			}
		}
		
		//**************************************************************************
		void menuItemRemove_Click(object sender, EventArgs e)
		{
			// Selected rows are copied first, since removing rows while enumerating SelectedRows
			// would change that collection.
			List <DataGridViewRow > rows = new List<DataGridViewRow>();
			foreach (DataGridViewRow row in grid.SelectedRows)
			{
				rows.Add(row);
			}
			
			foreach (DataGridViewRow row in rows)
			{
				grid.Rows.Remove(row);
			}
		}
		

		//**************************************************************************
		void menuItemSetDescription_Click(object sender, EventArgs e)
		{
			// Opens one dialog per selected row; only the single-select menu offers this item.
			foreach (DataGridViewRow row in grid.SelectedRows)
			{
				string description = "";
				try
				{
					// A null cell casts to null, so description can be null here; a non-string
					// value throws and leaves the empty string.
					description = (string)row.Cells[cnDescription.Index].Value;
				}
				catch {}
				
				EditDescriptionDialog form = new EditDescriptionDialog(description);
				if (form.ShowDialog() == DialogResult.OK)
				{
					// Trimmed and capped at 40 characters, so a 45-character entry keeps its first
					// 40.
					description = form.Description.Trim();
					if (description.Length > 40)
						description = description.Substring(0, 40);
					row.Cells[cnDescription.Index].Value = description;
				}
			}
		}
		
		//**************************************************************************
		void menuItemSetTimeoutOffset_Click(object sender, EventArgs e)
		{
			SetTimeoutOffsetDialog form = new SetTimeoutOffsetDialog();
			if (form.ShowDialog() == DialogResult.OK)
			{
				// The same offset goes to every selected row.
				setTimeoutOffset(form.Value);
			}
		}
		
		//**************************************************************************
		void menuItemDisable_Click(object sender, EventArgs e)
		{
			enableNode(false);
		}
		
		//**************************************************************************
		void menuItemEnable_Click(object sender, EventArgs e)
		{
			enableNode(true);
		}
		
		//**************************************************************************
		void enableNode(bool enabled)
		{
			foreach (DataGridViewRow row in grid.SelectedRows)
			{
				// Changes only the grid cells; node objects are updated when changes are applied.
				row.Cells[cnEnabled.Index].Value = enabled;
			}
			// Commits any edit in progress so the cell values are final.
			grid.EndEdit();
		}
		
		//**************************************************************************
		void setTimeoutOffset(int time)
		{
			foreach (DataGridViewRow row in grid.SelectedRows)
			{
				row.Cells[cnTimeoutOffset.Index].Value = time;
			}
			grid.EndEdit();
		}
		
		//**************************************************************************
		void initContextMenuMultiSelect()
		{
			ToolStripMenuItem menuItemEnable = new ToolStripMenuItem("Enable");
			ToolStripMenuItem menuItemDisable = new ToolStripMenuItem("Disable");
			ToolStripMenuItem menuItemSetTimeoutOffset = new ToolStripMenuItem("Set timeout offset");
			ToolStripMenuItem menuItemAdd = new ToolStripMenuItem("Add");
			ToolStripMenuItem menuItemRemove = new ToolStripMenuItem("Remove");
			
			menuItemEnable.Click += new EventHandler(menuItemEnable_Click);
			menuItemDisable.Click += new EventHandler(menuItemDisable_Click);
			menuItemSetTimeoutOffset.Click += new EventHandler(menuItemSetTimeoutOffset_Click);
			menuItemRemove.Click += new EventHandler(menuItemRemove_Click);
			menuItemAdd.DropDown = addNodeMenu();
			
			contextMenuMultiSelect.Items.Add(menuItemEnable);
			contextMenuMultiSelect.Items.Add(menuItemDisable);
			contextMenuMultiSelect.Items.Add(new ToolStripSeparator());
			contextMenuMultiSelect.Items.Add(menuItemSetTimeoutOffset);
			contextMenuMultiSelect.Items.Add(new ToolStripSeparator());
			contextMenuMultiSelect.Items.Add(menuItemAdd);
			contextMenuMultiSelect.Items.Add(menuItemRemove);
		}
		
		//**************************************************************************
		void addLines(List <ComNodeInfo > nodeInfoList)
		{
			foreach (ComNodeInfo nodeInfo in nodeInfoList)
			{
				gridAddRow(nodeInfo);
			}
		}
		
		//**************************************************************************
		int gridAddRow(ComNodeInfo nodeInfo)
		{
			// Indexes 0 to 6 follow the column order added in initColumns.
			object[] values = new object[7];
			values[0] = nodeInfo.Enabled;
			values[1] = nodeInfo.Plugin;
			values[2] = nodeInfo.Name;
			values[3] = nodeInfo.Description;
			values[4] = nodeInfo.TimeoutOffset;
			if (nodeInfo.Discovered)
			{
				// An asterisk marks a discovered node; an empty string marks a configured one.
				values[5] = "*";
			}
			else
			{
				values[5] = "";
			}
			// The node object itself, which the status cell paints and which save and update read
			// back.
			values[6] = nodeInfo;
			
			// Returns the new row's index so callers can overwrite cells afterwards.
			return grid.Rows.Add(values);
		}

		//**************************************************************************
		void initGrid()
		{
			grid.AutoSize = false; // the Fill dock sizes it; auto-sized, Mono repaints it without end
			grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
			grid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
			grid.Dock = DockStyle.Fill;
	
			grid.AllowDrop = false;
			// Rows are only added or removed through the context menus.
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.BackgroundColor = SystemColors.Window;
			// Full-row selection makes SelectedRows reflect what the user picked, and the menus
			// and edit actions act on it.
			grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			grid.MultiSelect = true;
			grid.AllowUserToOrderColumns = true;
			grid.RowHeadersVisible = false;
			grid.AllowUserToResizeRows = false;
			grid.AllowUserToResizeColumns = true;
			grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			
			grid.SortCompare += new DataGridViewSortCompareEventHandler(grid_SortCompare);
			grid.MouseClick += new MouseEventHandler(grid_MouseClick);
			grid.CellDoubleClick += new DataGridViewCellEventHandler(grid_CellDoubleClick);
			// The grid fills the upper panel of the split; the lower, fixed panel holds the
			// buttons.
			grid.Parent = split.Panel1;
			grid.KeyDown += new KeyEventHandler(grid_KeyDown);
		}
		
		//**************************************************************************
		void grid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
		}
		
		//**************************************************************************
		void grid_KeyDown(object sender, KeyEventArgs e)
		{
			// The Apps key opens the menu at the grid's top-left corner; with no row selected
			// nothing opens, though the key is still marked handled.
			if (e.KeyCode == Keys.Apps)
			{
				e.Handled = true;
				if (grid.SelectedRows.Count == 1)
				{
					contextMenuSingleSelect.Show(grid, 0, 0);
				}
				else if (grid.SelectedRows.Count > 1)
				{
					contextMenuMultiSelect.Show(grid, 0, 0);
				}
			}
		}
		
		//**************************************************************************
		void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
		}
		
		//**************************************************************************
		void grid_MouseClick(object sender, MouseEventArgs e)
		{
			// A right-click does not change the selection; the menu is picked from the rows
			// already selected.
			if (e.Button == MouseButtons.Right)
			{
				if (grid.SelectedRows.Count == 0)
				{
					contextMenuEmptySelect.Show(grid, e.Location);
				}
				else if (grid.SelectedRows.Count == 1)
				{
					contextMenuSingleSelect.Show(grid, e.Location);
				}
				else if (grid.SelectedRows.Count > 1)
				{
					contextMenuMultiSelect.Show(grid, e.Location);
				}
			}
		}
		
		//**************************************************************************
		void initColumns()
		{
			cnEnabled.HeaderText = "Enabled";
			cnEnabled.FillWeight = 50f;
			cnEnabled.MinimumWidth = 50;
			
			cnType.HeaderText = "Type";
			cnType.FillWeight = 80f;
			cnType.MinimumWidth = 80;
			
			cnNode.HeaderText = "Node";
			cnNode.FillWeight = 240f;
			cnNode.MinimumWidth = 200;
			
			cnDescription.HeaderText = "Description";
			cnDescription.FillWeight = 240f;
			cnDescription.MinimumWidth = 200;

			cnTimeoutOffset.HeaderText = "Timeout";
			cnTimeoutOffset.FillWeight = 80f;
			cnTimeoutOffset.MinimumWidth = 80;
			
			cnDiscovered.HeaderText = "Discovered";
			cnDiscovered.FillWeight = 80f;
			cnDiscovered.MinimumWidth = 80;
			
			cnStatus.HeaderText = "Status";
			cnStatus.FillWeight = 60f;
			cnStatus.MinimumWidth = 60;
			
			
			// This array fixes the display order and must match the values array built in
			// gridAddRow.
			DataGridViewColumn[] columns = {cnEnabled, cnType, cnNode, cnDescription, cnTimeoutOffset, cnDiscovered, cnStatus};
			foreach (DataGridViewColumn col in columns)
			{
				// Every column is made read-only here, and Enabled is reopened below, leaving its
				// checkbox as the only directly editable cell.
				col.ReadOnly = true;
				col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			}

            cnEnabled.ReadOnly = false;
			grid.Columns.AddRange(columns);
		}

		//**************************************************************************
		void buttonSave_Click(object sender, EventArgs e)
		{
			// The file is written in saveFileDialog_FileOk, which runs only when the user confirms
			// a name.
			saveFileDialog.ShowDialog();
		}

		//**************************************************************************
		void buttonLoad_Click(object sender, EventArgs e)
		{
			openFileDialog.ShowDialog();
		}
		
		//**************************************************************************
		void openFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			CalteZaConfigXmlReader configReader = null;
			try
			{
				// The reader constructor parses the file; any exception is shown and the grid is
				// left unchanged.
				configReader = new CalteZaConfigXmlReader(openFileDialog.FileName, plugins);
			}
			catch (Exception exception)
			{
				configReader = null;
				MessageBox.Show(exception.Message);
			}
			if (configReader != null)
			{
				// When Nodes is null the rows stay as they are, but the discover checkbox is still
				// taken from the file.
				if (configReader.Nodes != null)
				{
					loadNodesFromFile(configReader.Nodes);
				}
				checkBoxDiscover.Checked = configReader.DiscoverNodes;
			}
		}
		
		//**************************************************************************
		void loadNodesFromFile(List <ComNodeInfo > loadedComNodeList)
		{
			// Loading replaces all rows rather than merging with them.
			grid.Rows.Clear();
			List <ComNodeInfo > origNodeInfoList = com.GetNodeInfoList();
			foreach (ComNodeInfo loadedcomNode in loadedComNodeList)
			{
				// An equal node already known to com is shown, so live status carries over; the
				// file's description and timeout then overwrite the cells, and the discovered mark
				// is cleared.
				ComNodeInfo origComNode = loadedcomNode;
				foreach (ComNodeInfo origNode in origNodeInfoList)
				{
					if (origNode.IsEqualNode(loadedcomNode))
					{
						origComNode = origNode;
					}
				}
			
				int rowIndex = gridAddRow(origComNode);
				grid.Rows[rowIndex].Cells[cnDescription.Index].Value = loadedcomNode.Description;
				grid.Rows[rowIndex].Cells[cnTimeoutOffset.Index].Value = loadedcomNode.TimeoutOffset;
				grid.Rows[rowIndex].Cells[cnDiscovered.Index].Value = "";
			}
		}

		//**************************************************************************
		void saveFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				saveConfigToFile(saveFileDialog.FileName);
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message, "Error");
			}
		}

		
		//**************************************************************************
		void saveConfigToFile(string filename)
		{
			// Writes the root calteza_config with an optional discover flag and discover_address,
			// then one node element per row holding plugin, active, optional description and
			// timeout_offset, followed by the node's own SaveXML content.
			XmlTextWriter textWriter = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
			textWriter.WriteStartDocument();
			textWriter.Formatting = Formatting.Indented;
			textWriter.WriteStartElement("calteza_config");
			// The discover attribute is written only when the box is unchecked; a checked box
			// leaves it out.
			if (!checkBoxDiscover.Checked)
			{
				textWriter.WriteStartAttribute("discover");
				textWriter.WriteValue(checkBoxDiscover.Checked);
				textWriter.WriteEndAttribute();
			}
			// Where discovery requests go; read back by CalteZaConfigXmlReader.
			textWriter.WriteAttributeString("discover_address", com.DiscoverAddress);
			foreach (DataGridViewRow row in grid.Rows)
			{
				ComNodeInfo nodeInfo = row.Cells[cnStatus.Index].Value as ComNodeInfo;
				if (nodeInfo != null)
				{
					// anzeigewert holen
					bool enabled = false;
					string description = "";
					int timeoutOffset = 0;
					
					try
					{
						// Unboxing a null or non-bool value throws and keeps the default false;
						// the other two casts below work the same way.
						enabled = (bool)row.Cells[cnEnabled.Index].Value;
					}
					catch {}
					try
					{
						description = (string)row.Cells[cnDescription.Index].Value;
					}
					catch {}
					try
					{
						timeoutOffset = (int)row.Cells[cnTimeoutOffset.Index].Value;
					}
					catch {}
					
					textWriter.WriteStartElement("node");
					textWriter.WriteStartAttribute("plugin");
					textWriter.WriteValue(nodeInfo.Plugin);
					textWriter.WriteEndAttribute();
					textWriter.WriteStartAttribute("active");
					textWriter.WriteValue(enabled);
					textWriter.WriteEndAttribute();
					// An empty description is omitted.
					if (description != "")
					{
						textWriter.WriteStartAttribute("description");
						textWriter.WriteValue(description);
						textWriter.WriteEndAttribute();
					}
					// Only a positive offset is written; zero or negative values leave the
					// attribute out.
					if (timeoutOffset > 0)
					{
						textWriter.WriteStartAttribute("timeout_offset");
						textWriter.WriteValue(timeoutOffset);
						textWriter.WriteEndAttribute();
						
					}
					// The node adds its own content inside the node element before it is closed.
					nodeInfo.SaveXML(textWriter);
					textWriter.WriteEndElement();
				}
			}
			textWriter.WriteEndElement();
			textWriter.Flush();
			textWriter.Close();
		}
		
		//**************************************************************************
		void CalteZaConfiguration_FormClosed(object sender, FormClosedEventArgs e)
		{
			// The OK button carries DialogResult.OK; Cancel or any other close discards the grid
			// edits.
			if (DialogResult == System.Windows.Forms.DialogResult.OK)
			{
				applyChanges();
			}
		}
		
		//**************************************************************************
		void applyChanges()
		{
			try
			{
				// A null file name skips only the write; the nodes are still updated below.
				if (calteZaConfigFileName != null)
				{
					try
					{
						// A failure here is ignored; the save that follows reports any real
						// problem.
						Directory.CreateDirectory(Path.GetDirectoryName(calteZaConfigFileName));
					} catch {}
					saveConfigToFile(calteZaConfigFileName);
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message, "Error");
			}
			
			// Runs even when saving failed, so the grid state reaches the plugins regardless.
			updateNodes();
			
			com.DiscoverNodes = checkBoxDiscover.Checked;
		}
		
		//**************************************************************************
		void updateNodes()
		{
			//******************************************************************
			// configure
			//******************************************************************
			List <ComNodeInfo > configNodeInfoList = new List <ComNodeInfo >();
			// First phase: copies each row's cell values into its node object, which may be the
			// same instance com holds, and clears Discovered.
			foreach (DataGridViewRow row in grid.Rows)
			{
				ComNodeInfo nodeInfo = row.Cells[cnStatus.Index].Value as ComNodeInfo;
				if (nodeInfo != null)
				{
					// anzeigewert holen
					bool enabled = false;
					string description = "";
					int timeoutOffset = 0;
					
					try
					{
						enabled = (bool)row.Cells[cnEnabled.Index].Value;
					}
					catch {}
					
					try
					{
						description = (string)row.Cells[cnDescription.Index].Value;
					}
					catch {}
					
					try
					{
						timeoutOffset = (int)row.Cells[cnTimeoutOffset.Index].Value;
					}
					catch {}
					
					nodeInfo.Discovered = false;
					nodeInfo.Enabled = enabled;
					nodeInfo.Description = description;
					nodeInfo.TimeoutOffset = timeoutOffset;
					configNodeInfoList.Add(nodeInfo);
				}
			}

			//******************************************************************
			// collect
			//******************************************************************
			List <ComNodeInfo > comNodeInfoList = null;
			comNodeInfoList = com.GetNodeInfoList();
			List <ComNodeInfo > addNodeInfoList = new List <ComNodeInfo >();
			List <ComNodeInfo > removeNodeInfoList = new List <ComNodeInfo >();
			
			//******************************************************************
			// vergleich von config mit collection
			//******************************************************************
			foreach (ComNodeInfo configNodeInfo in configNodeInfoList)
			{
				// Second phase: a grid node with an equal com node only has its description copied
				// over; one with no match is queued for adding.
				ComNodeInfo foundNodeInfo = null;
				foreach (ComNodeInfo nodeInfo in comNodeInfoList)
				{
					if (nodeInfo.IsEqualNode(configNodeInfo))
					{
						foundNodeInfo = nodeInfo;
						foundNodeInfo.Description = configNodeInfo.Description;
					}
				}

				// nicht enthalten, also hinzufuegen
				if (foundNodeInfo == null)
				{
					addNodeInfoList.Add(configNodeInfo);
				}
			}

			//******************************************************************
			// vergleich von collection mit config
			//******************************************************************
			foreach (ComNodeInfo nodeInfo in comNodeInfoList)
			{
				// Third phase: each com node with no equal grid node is disabled and queued for
				// removal. Example: com holds A and B, the grid holds B and C, so A is removed and
				// C is added.
				ComNodeInfo foundNodeInfo = null;
				foreach (ComNodeInfo configNodeInfo in configNodeInfoList)
				{
					if (configNodeInfo.IsEqualNode(nodeInfo))
					{
						foundNodeInfo = configNodeInfo;
					}
				}

				// nicht enthalten, also entfernen
				if (foundNodeInfo == null)
				{
					nodeInfo.Enabled = false;
					removeNodeInfoList.Add(nodeInfo);
				}
			}

			//******************************************************************
			// update
			//******************************************************************
				
			foreach (ComNodeInfo nodeInfo in removeNodeInfoList)
			{
				// Removals run before additions; a node whose plugin name is not in plugins is
				// skipped.
				if (plugins.ContainsKey(nodeInfo.Plugin))
					plugins[nodeInfo.Plugin].Plugin.RemoveNode(nodeInfo);
			}

			foreach (ComNodeInfo nodeInfo in addNodeInfoList)
			{
				if (plugins.ContainsKey(nodeInfo.Plugin))
					plugins[nodeInfo.Plugin].Plugin.AddNode(nodeInfo);
			}
		}
		
		//**************************************************************************
		void buttonApply_Click(object sender, EventArgs e)
		{
			// After applying, the grid is rebuilt from com's list, so it shows what the plugins
			// now hold.
			applyChanges();
			
			grid.Rows.Clear();
			addLines(com.GetNodeInfoList());
		}
		
        protected override void Dispose(bool disposing)
        {
            // Releases designer components when disposing explicitly, then lets the form dispose
            // itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		/// <summary>
		/// Builds the split container with the buttons in the fixed lower panel and wires the
		/// button, file dialog, Load and FormClosed handlers; OK and Cancel set the DialogResult
		/// that FormClosed checks.
		/// </summary>
		void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalteZaConfiguration));
			this.split = new System.Windows.Forms.SplitContainer();
			this.buttonApply = new System.Windows.Forms.Button();
			this.checkBoxDiscover = new System.Windows.Forms.CheckBox();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonLoad = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.split)).BeginInit();
			this.split.Panel2.SuspendLayout();
			this.split.SuspendLayout();
			this.SuspendLayout();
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
			this.split.Panel2.Controls.Add(this.buttonApply);
			this.split.Panel2.Controls.Add(this.checkBoxDiscover);
			this.split.Panel2.Controls.Add(this.buttonSave);
			this.split.Panel2.Controls.Add(this.buttonLoad);
			this.split.Panel2.Controls.Add(this.buttonCancel);
			this.split.Panel2.Controls.Add(this.buttonOk);
			this.split.Size = new System.Drawing.Size(904, 341);
			this.split.SplitterDistance = 279;
			this.split.TabIndex = 0;
			// 
			// buttonApply
			// 
			this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonApply.Location = new System.Drawing.Point(654, 22);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new System.Drawing.Size(75, 23);
			this.buttonApply.TabIndex = 5;
			this.buttonApply.Text = "Apply";
			this.buttonApply.UseVisualStyleBackColor = true;
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// checkBoxDiscover
			// 
			this.checkBoxDiscover.AutoSize = true;
			this.checkBoxDiscover.Location = new System.Drawing.Point(184, 26);
			this.checkBoxDiscover.Name = "checkBoxDiscover";
			this.checkBoxDiscover.Size = new System.Drawing.Size(183, 17);
			this.checkBoxDiscover.TabIndex = 4;
			this.checkBoxDiscover.Text = "Discovering Enabled (if available)";
			this.checkBoxDiscover.UseVisualStyleBackColor = true;
			// 
			// buttonSave
			// 
			this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonSave.Location = new System.Drawing.Point(92, 22);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(75, 23);
			this.buttonSave.TabIndex = 3;
			this.buttonSave.Text = "Save";
			this.buttonSave.UseVisualStyleBackColor = true;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// buttonLoad
			// 
			this.buttonLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonLoad.Location = new System.Drawing.Point(11, 22);
			this.buttonLoad.Name = "buttonLoad";
			this.buttonLoad.Size = new System.Drawing.Size(75, 23);
			this.buttonLoad.TabIndex = 2;
			this.buttonLoad.Text = "Load";
			this.buttonLoad.UseVisualStyleBackColor = true;
			this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(816, 22);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(735, 22);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "xml";
			this.openFileDialog.Filter = "CalteZa Config|*.xml";
			this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "xml";
			this.saveFileDialog.Filter = "CalteZa Config|*.xml";
			this.saveFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog_FileOk);
			// 
			// CalteZaConfiguration
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(904, 341);
			this.Controls.Add(this.split);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CalteZaConfiguration";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "CalteZa Configuration";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CalteZaConfiguration_FormClosed);
			this.Load += new System.EventHandler(this.CalteZaConfiguration_Load);
			this.split.Panel2.ResumeLayout(false);
			this.split.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.split)).EndInit();
			this.split.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
