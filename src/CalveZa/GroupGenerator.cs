/*
 * Shows a list of generator channels in a grid and drives one XML-built control group from
 * whichever rows are selected. On load it builds the grid and a GuiPanel, loads the control group
 * from a resource, adds one row per channel and clears the flags of each channel's generator. Each
 * selection change first resets the channels selected before and disconnects the control. It then
 * connects the data of every newly selected channel. Closing the form runs the same reset, so the
 * final selection does not stay active.
 */
using Calderix.Communication.Types;
using Calderix.GUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace CalveZa
{
    public class GroupGenerator : Form
    {
        /// <summary>
        /// Supplied by the caller and only read here, to build the grid rows at load.
        /// </summary>
        private List<GroupGeneratorChannel> groupGeneratorList;

        private Dict dict;
        private GfxLoader skin;

        public GroupGenerator(GfxLoader skin, Dict dict, List<GroupGeneratorChannel> groupGeneratorList)
        {
            this.dict = dict;
            this.skin = skin;
            this.groupGeneratorList = groupGeneratorList;
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: gui must exist before addXmlGroup adds the widget to it, and addXmlGroup
        /// must set generatorControl before grid_SelectionChanged is first called, because that
        /// handler uses it at once.
        /// </summary>
        private void GroupGenerator_Load(object sender, EventArgs e)
        {
            gui = new GuiPanel();
            gui.Parent = splitControl.Panel2;
            gui.MouseDown += gui_MouseDown;
            gui.LostFocus += gui_LostFocus;
            grid = new GroupGeneratorGrid();
            initGrid();
            initColumns();
            grid.Parent = splitControl.Panel1;
            buttonClose.Text = dict.Get(150);
            Text = dict.Get(255);
            addXmlGroup(gui, "generatorGroupCS.xml", 3, 3);
            foreach (GroupGeneratorChannel ch in groupGeneratorList)
            {
                // The values follow the column order built by initColumns. Cell 0 holds the
                // channel object itself; its ToString supplies the shown text, and
                // grid_SelectionChanged reads the object back from this cell.
                grid.Rows.Add(new object[] {ch, ch.ChannelNumber, ch.DeviceAddr, ch.Device, ch.Name});
                // Only channels that have a generator and non-empty flags are touched; a missing
                // generator is skipped.
                if (ch.Generator != null && ch.Generator.Flags != Generator.Flag.None)
                {
                    ch.Generator.Flags = Generator.Flag.None;
                }
            }
            // Hooked once the rows hold their channels: Mono selects the first row while it is
            // added, before its cells are filled, so the selection is connected here.
            grid.SelectionChanged += grid_SelectionChanged;
            grid_SelectionChanged(grid, EventArgs.Empty);
        }
        
        /// <summary>
        /// Passes a synthetic Escape key press to the panel's own key handling whenever the panel
        /// loses focus.
        /// </summary>
        private void gui_LostFocus(object sender, EventArgs e)
        {
            gui.KeyDownExternal(new KeyEventArgs(Keys.Escape));
        }

        /// <summary>
        /// Clicking gives the panel focus, so it receives keyboard input and later raises
        /// LostFocus.
        /// </summary>
        private void gui_MouseDown(object sender, MouseEventArgs e)
        {
            gui.Select();
        }

        /// <summary>
        /// Calls Reset on every tracked channel, then empties the list, so afterwards no channel is
        /// counted as connected.
        /// </summary>
        private void resetCurrentGenerator()
        {
            foreach (var gen in currentGeneratorList)
            {
                gen.Reset();
            }
            currentGeneratorList.Clear();
        }
        
        /// <summary>
        /// Channels whose data is currently connected to generatorControl; filled only by
        /// grid_SelectionChanged.
        /// </summary>
        private List<GroupGeneratorChannel> currentGeneratorList = new List<GroupGeneratorChannel>();
        private GuiPanel gui;

        /// <summary>
        /// Example: with three rows selected, there is one ResetConnectedData, then ConnectData and
        /// InitFromConnectedData run three times, once per channel. Rows whose first cell holds no
        /// channel are skipped. An empty selection leaves the control reset with nothing connected.
        /// </summary>
        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            resetCurrentGenerator();
            generatorControl.ResetConnectedData();
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                GroupGeneratorChannel generatorChannel = row.Cells[0].Value as GroupGeneratorChannel;
                if (generatorChannel != null)
                {
                    currentGeneratorList.Add(generatorChannel);
                    generatorControl.ConnectData(generatorChannel.GetDataList());
                    generatorControl.InitFromConnectedData();
                }
            }
            gui.Refresh();
        }
        
        /// <summary>
        /// Throws if the resource is missing. If the group builds no Widget, nothing is added to
        /// the panel and the generatorControl field is not assigned. The stream is closed once the
        /// group has been built.
        /// </summary>
        private void addXmlGroup(GuiPanel panel, string filename, int x, int y)
        {
            Stream stream = DeviceXmlResources.Data(filename);
            if (stream == null)
                throw new Exception("Can't create group - missing data file " + filename);
            // This local hides the field of the same name until it is copied into it below.
            GroupFromXml generatorControl = new GroupFromXml(new XmlTextReader(stream), skin, dict);
            if (generatorControl.Widget != null)
            {
                generatorControl.Widget.X = x;
                generatorControl.Widget.Y = y;
                panel.Add(generatorControl.Widget);
                generatorControl.Visible = true;
                this.generatorControl = generatorControl;
            }

            stream.Close();
        }
        
        private GroupFromXml generatorControl;

        private GroupGeneratorGrid grid;
        private IContainer components;
        private SplitContainer split;
        private SplitContainer splitControl;
        private Button buttonClose;

        /// <summary>
        /// Holds one grid row: display values plus an optional generator and an optional switch for
        /// that channel.
        /// </summary>
        public class GroupGeneratorChannel
        {
            private string name;
            private string device;
            private int deviceAddr;
            private ChannelName channelName;
            private Generator generator;
            private GeneratorSwitch generatorSwitch;

            public GroupGeneratorChannel(ChannelName channelName, int deviceAddr, string device, string name,
                Generator generator, GeneratorSwitch generatorSwitch)
            {
                this.name = name;
                this.device = device;
                this.deviceAddr = deviceAddr;
                this.channelName = channelName;
                this.generator = generator;
                this.generatorSwitch = generatorSwitch;
            }

            /// <summary>
            /// The switch takes priority. When one exists, only it is turned off and the
            /// generator's flags stay as they are. Flags are cleared only when there is no switch.
            /// </summary>
            public void Reset()
            {
                if (generatorSwitch != null)
                {
                    generatorSwitch.On = false;
                }
                else if (generator != null)
                {
                    generator.Flags = Generator.Flag.None;
                }
            }

            public Generator Generator
            {
                get { return generator; }
            }

            public GeneratorSwitch GeneratorSwitch
            {
                get { return generatorSwitch; }
            }

            public int ChannelNumber
            {
                get { return channelName.Channel; }
            }

            public string Name
            {
                get { return name; }
            }

            public string Device
            {
                get { return device; }
            }

            public int DeviceAddr
            {
                get { return deviceAddr; }
            }

            /// <summary>
            /// Returns zero to two items, the switch first and then the generator. The list is
            /// empty when both are null.
            /// </summary>
            public List<DataType> GetDataList()
            {
                List<DataType> list = new List<DataType>();
                if (generatorSwitch != null)
                {
                    list.Add(generatorSwitch);
                }
                if (generator != null)
                {
                    list.Add(generator);
                }
                return list;
            }

            /// <summary>
            /// Gives the first grid column its text, because that cell holds the whole object.
            /// </summary>
            public override string ToString()
            {
                return channelName.Name;
            }
        }

        /// <summary>
        /// Subclassed only to turn on DoubleBuffered, which DataGridView keeps protected.
        /// </summary>
        private class GroupGeneratorGrid : DataGridView
        {
            public GroupGeneratorGrid()
            {
                DoubleBuffered = true;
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
            // With full-row selection, several channels can be selected and driven together.
            grid.MultiSelect = true;
            grid.AllowUserToOrderColumns = true;
            grid.RowHeadersVisible = false;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToResizeColumns = true;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Fill weights 80/40/40/80/80 sum to 320, so the spare width is shared out proportionally.
        /// For example, the first column gets 80/320 = 25% and the second 12.5%, but none shrinks
        /// below its minimum width. Every column is read-only.
        /// </summary>
        private void initColumns()
        {
            DataGridViewTextBoxColumn colChannel = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn colAddr = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn colId = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn colDevice = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn colName = new DataGridViewTextBoxColumn();
            colChannel.HeaderText = dict.Get(71);
            colChannel.FillWeight = 80;
            colChannel.MinimumWidth = 80;
            colAddr.HeaderText = dict.Get(72);
            colAddr.FillWeight = 40;
            colAddr.MinimumWidth = 40;
            colId.HeaderText = dict.Get(73);
            colId.FillWeight = 40;
            colId.MinimumWidth = 40;
            colDevice.HeaderText = dict.Get(74);
            colDevice.FillWeight = 80;
            colDevice.MinimumWidth = 80;
            colName.HeaderText = dict.Get(75);
            colName.FillWeight = 80;
            colName.MinimumWidth = 80;
            DataGridViewColumn[] columns = new DataGridViewColumn[] {colChannel, colAddr, colId, colDevice, colName};
            foreach (DataGridViewColumn col in columns)
            {
                col.ReadOnly = true;
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            grid.Columns.AddRange(columns);
        }
        
        /// <summary>
        /// Turns off or clears the generators of the channels still selected, then disconnects the
        /// control's data.
        /// </summary>
        private void GroupGenerator_FormClosed(object sender, FormClosedEventArgs e)
        {
            resetCurrentGenerator();
            generatorControl.ResetConnectedData();
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The outer split stacks the content above a fixed bottom panel that holds the Close
        /// button. The inner splitControl puts the grid on the left (Panel1) and the GUI panel on
        /// the right (Panel2), as Load places them. Because Close is the CancelButton with a Cancel
        /// result, pressing Escape clicks it.
        /// </summary>
        private void InitializeComponent()
        {
            this.split = new System.Windows.Forms.SplitContainer();
            this.splitControl = new System.Windows.Forms.SplitContainer();
            this.buttonClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.split)).BeginInit();
            this.split.Panel1.SuspendLayout();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitControl)).BeginInit();
            this.splitControl.SuspendLayout();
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
            // split.Panel1
            // 
            this.split.Panel1.Controls.Add(this.splitControl);
            // 
            // split.Panel2
            // 
            this.split.Panel2.Controls.Add(this.buttonClose);
            this.split.Size = new System.Drawing.Size(773, 294);
            this.split.SplitterDistance = 234;
            this.split.TabIndex = 2;
            // 
            // splitControl
            // 
            this.splitControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitControl.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitControl.Location = new System.Drawing.Point(0, 0);
            this.splitControl.Name = "splitControl";
            this.splitControl.Size = new System.Drawing.Size(773, 234);
            this.splitControl.SplitterDistance = 545;
            this.splitControl.TabIndex = 0;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(685, 20);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // GroupGenerator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(773, 294);
            this.Controls.Add(this.split);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GroupGenerator";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "GroupGenerator";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.GroupGenerator_FormClosed);
            this.Load += new System.EventHandler(this.GroupGenerator_Load);
            this.split.Panel1.ResumeLayout(false);
            this.split.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.split)).EndInit();
            this.split.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitControl)).EndInit();
            this.splitControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
