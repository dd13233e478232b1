/*
 * Shows a dialog whose grid has one column per device channel in `presetDevices` and one row per
 * speaker preset number, and lets the user pick a preset by entering a cell. On load, `initGrid`,
 * `initColumns` and `initData` must run in that order: `initColumns` creates the rows and sets
 * `speakerPresetCount`, and `initData` uses both to place each `SpeakerPresetName`. `NewData`
 * events from those presets only raise a flag, and the timer turns the flag into one grid refresh
 * per tick. The chosen number is read through `PresetNumber`, and the handlers are detached when
 * the form closes.
 */
using System;
using Calderix.Communication.Types;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Calderix.GUI
{
	public class GroupSpeakerPresets : System.Windows.Forms.Form
	{
        private Dict dict;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;

        private const int skipPresets = 0;
        /// <summary>
        /// Holds the value returned by `PresetNumber`. It starts at 1 and changes only when an
        /// entered cell holds a `SpeakerPresetName`.
        /// </summary>
        int number = 1;
        private List<GroupSpeakerPresetEntry> presetDevices;
        private DataGridView grid;
        /// <summary>
        /// Every preset subscribed in `initData`, kept so the close handler can detach the same
        /// handlers.
        /// </summary>
        List<SpeakerPresetName> cleanUpList;
        /// <summary>
        /// Set by `preset_NewData` and cleared by the timer tick, so a burst of events costs one
        /// refresh.
        /// </summary>
        bool updateGrid = false;
        /// <summary>
        /// Highest `SpeakerPresetCount` over all devices, which also sets the grid's row count. It
        /// stays 0 until `initColumns` has run.
        /// </summary>
        int speakerPresetCount = 0;
        private Panel panelDataGrid;
        private Timer gridUpdateTimer;



        public GroupSpeakerPresets(List<GroupSpeakerPresetEntry> presetDevices, Dict dict)
		{
			InitializeComponent();
            this.presetDevices = presetDevices;
            this.dict = dict;
            this.Text = dict.Get(Translate_Sentences.speaker_presets);
            this.btnOk.Text = dict.Get(Translate_Sentences.ok);
            this.btnCancel.Text = dict.Get(Translate_Sentences.cancel);
		}

		private void GroupPreset_Load(object sender, System.EventArgs e)
		{		
            grid = new PresetGroupGrid();
            grid.Parent = panelDataGrid;
            initGrid();
            initColumns();
            initData();

            // Preselects the current preset of the first entry's channel. For example, `Nr` 3
            // gives row 2, and a null name falls back to row 0.
            if (presetDevices.Count > 0)
            {
                CurrentSpeakerPresetName name = presetDevices[0].Device.GetCurrentSpeakerPresetName(presetDevices[0].Channel);
                int row = 0;
                if (name != null)
                    row = name.Nr - 1;
                // A current number of 0 (row -1) or one above the row count selects no cell.
                if (row >= 0 && row < grid.Rows.Count)
                    grid.CurrentCell = grid.Rows[row].Cells[0];
            }
		}

        /// <summary>
        /// The column index advances once per entry, in the same order `initColumns` built the
        /// columns. Every `SpeakerPresetName` in the device's data is placed at row `Nr - 1`, so
        /// `Nr` 1 lands in row 0; numbers outside 1 to `speakerPresetCount` are skipped.
        /// </summary>
        private void initData()
        {

            grid.TopLeftHeaderCell.Value = dict.Get(Translate_Sentences.speaker);
            cleanUpList = new List<SpeakerPresetName>();
            int col = 0;
            foreach (GroupSpeakerPresetEntry sp in presetDevices)
            {
                foreach (DataType data in sp.Device.Data)
                {
                    SpeakerPresetName sn = data as SpeakerPresetName;
                    if (sn != null)
                    {
                        int preset = sn.Nr - 1;
                        if (preset >= 0 && preset < speakerPresetCount)
                        {
                            grid[col, preset].Value = sn;
                            sn.NewData += new EventHandler(preset_NewData);
                            cleanUpList.Add(sn);
                        }
                    }
                }
                col++;
            }

        }


        /// <summary>
        /// The Windows Forms timer ticks on the UI thread, so `Refresh` runs there whichever way
        /// `updateGrid` was set.
        /// </summary>
        private void gridUpdateTimer_Tick(object sender, EventArgs e)
        {
            if (updateGrid)
            {
                updateGrid = false;
                grid.Refresh();
            }
        }

        /// <summary>
        /// Touches no control, only the flag polled by `gridUpdateTimer_Tick`.
        /// </summary>
        void preset_NewData(object sender, EventArgs e)
        {
            updateGrid = true;
        }

        /// <summary>
        /// Builds one column per entry and the preset rows. The header's speaker name comes from
        /// the last matching output `ChannelName` on that channel, or stays empty if none matches.
        /// </summary>
        private void initColumns()
        {
            DataGridViewColumn[] columns = new DataGridViewColumn[presetDevices.Count];
            int i = 0;
            foreach (GroupSpeakerPresetEntry sp in presetDevices)
            {
                if (sp.Device.SpeakerPresetCount > speakerPresetCount)
                    speakerPresetCount = sp.Device.SpeakerPresetCount;
                string speakerName = "";
                foreach (DataType data in sp.Device.Data)
                {
                    ChannelName cn = data as ChannelName;
                    if (cn != null && cn.Channel == sp.Channel && cn.ChannelType == ChannelType.Output)
                        speakerName = cn.Name;
                }
                columns[i] = new DataGridViewTextBoxColumn();
                // For example, name "Left", channel 2, address 5 and alias "Amp" give "Left (Ch. 2
                // Id: 5 Amp)".
                columns[i].HeaderText = speakerName + " (Ch. " + sp.Channel + " Id: " + sp.Device.Alias.DeviceAddr + " " + sp.Device.Alias.Name + ")";
                columns[i].FillWeight = 80;
                columns[i].MinimumWidth = 120;
                i++;
            }
            foreach (DataGridViewColumn c in columns)
            {
                c.ReadOnly = true;
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            // Columns are added before any rows, so each `Rows.Add` creates a cell for every
            // column.
            grid.Columns.AddRange(columns);
            grid.CellEnter += new DataGridViewCellEventHandler(grid_Select);

            // Row headers read 1 to `speakerPresetCount`. The five leading spaces on the first
            // header widen its text, and the header column is sized to the displayed headers.
            for (int p = 0; p < speakerPresetCount; p++)
            {
                grid.Rows.Add();
                grid.Rows[p].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                string presetName = "" + (p + 1);
                if (p == 0)
                    presetName = "     " + presetName;
                grid.Rows[p].HeaderCell.Value = presetName;
            }
        }

        /// <summary>
        /// Entering a row header gives a negative column, which is mapped to column 0. An empty
        /// cell leaves `number` unchanged.
        /// </summary>
        void grid_Select(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                int col = e.ColumnIndex;
                if (col < 0)
                    col = 0;
                SpeakerPresetName preset = grid[col, e.RowIndex].Value as SpeakerPresetName;
                if (preset != null)
                    number = preset.Nr;
            }
        }

        /// <summary>
        /// Meant to be read after the dialog closes. It gives 1 if no preset cell was ever entered.
        /// </summary>
        public int PresetNumber
        {
            get
            {
                return number;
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
            grid.BackgroundColor = System.Drawing.SystemColors.Window;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.AllowUserToOrderColumns = false;
            grid.RowHeadersVisible = true;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToResizeColumns = false;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
        }

        private void GroupSpeakerPresets_FormClosed(object sender, FormClosedEventArgs e)
        {
            foreach (SpeakerPresetName data in cleanUpList)
            {
                // A new delegate with the same target and method compares equal, so this removes
                // the handler added in `initData`.
                data.NewData -= new EventHandler(preset_NewData);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.panelDataGrid = new System.Windows.Forms.Panel();
            this.gridUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(783, 345);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(702, 345);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // panelDataGrid
            // 
            this.panelDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelDataGrid.Location = new System.Drawing.Point(15, 12);
            this.panelDataGrid.Name = "panelDataGrid";
            this.panelDataGrid.Size = new System.Drawing.Size(843, 327);
            this.panelDataGrid.TabIndex = 4;
            // 
            // gridUpdateTimer
            // 
            this.gridUpdateTimer.Enabled = true;
            this.gridUpdateTimer.Tick += new System.EventHandler(this.gridUpdateTimer_Tick);
            // 
            // GroupSpeakerPresets
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(870, 380);
            this.Controls.Add(this.panelDataGrid);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(467, 177);
            this.Name = "GroupSpeakerPresets";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Speaker presets";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.GroupSpeakerPresets_FormClosed);
            this.Load += new System.EventHandler(this.GroupPreset_Load);
            this.ResumeLayout(false);
        }

    }
}
