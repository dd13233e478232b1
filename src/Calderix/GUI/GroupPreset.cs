using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Calderix.Communication.Commands;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// Picks a device preset number for loading or saving on one or more devices. One column per
    /// device shows its preset names, one row per preset number, updated while names are read
    /// back. PresetNumber is the number of the selected row. Saving also asks for a name, and
    /// only numbers above 10 can be saved (CalderixDevice.SavePreset ignores the others).
    /// </summary>
    public partial class GroupPreset : Form
    {
        public enum GroupPresetFunction
        {
            Save,
            Load
        }

        /// <summary>
        /// Rows for preset numbers 1 to 100; a name whose Nr lies outside this range gets no cell.
        /// </summary>
        private const int presetCount = 100;
        /// <summary>
        /// Presets 1 to 10 are fixed. In Save mode their rows are grayed, and selecting one keeps
        /// OK disabled.
        /// </summary>
        private const int lastFixedPreset = 10;

        private List<CalderixDevice> devices;
        private GroupPresetFunction function;
        private PresetGroupGrid grid;
        /// <summary>
        /// Every PresetName subscribed in Load is listed here, so that FormClosed can detach the
        /// handler again. While it stays attached, each data object keeps a reference to the closed
        /// form.
        /// </summary>
        private List<PresetName> cleanUpList = new List<PresetName>();
        /// <summary>
        /// Set by NewData, possibly off the UI thread, and cleared only by the timer on the UI
        /// thread.
        /// </summary>
        private bool updateGrid = false;
        /// <summary>
        /// 0 means no row is selected, and then OK stays disabled in both modes.
        /// </summary>
        private int number = 0;

        public GroupPreset(List<CalderixDevice> devices, GroupPresetFunction function, Dict dict)
        {
            this.devices = devices;
            this.function = function;

            InitializeComponent();

            if (function == GroupPresetFunction.Save)
            {
                // The menu text that opens the dialog, without its trailing dots.
                this.Text = dict.Get(177).TrimEnd('.');
            }
            else
            {
                this.Text = dict.Get(176).TrimEnd('.');
                labelName.Visible = false;
                textBoxName.Visible = false;
            }
            labelName.Text = dict.Get(92);
            buttonOk.Text = dict.Get(86);
            buttonCancel.Text = dict.Get(87);
        }

        public int PresetNumber
        {
            get { return number; }
        }

        public string PresetName
        {
            get { return textBoxName.Text.Trim(); }
        }

        private void GroupPreset_Load(object sender, EventArgs e)
        {
            grid = new PresetGroupGrid();
            initGrid();
            grid.Parent = panelDataGrid;

            foreach (CalderixDevice device in devices)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                // Columns follow the order of devices, so column index col below is the device's
                // index in that list.
                column.HeaderText = device.Alias.Name + " (Id: " + device.Status.DeviceAddr + ")";
                column.ReadOnly = true;
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.MinimumWidth = 120;
                column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                grid.Columns.Add(column);
            }
            // A grid without columns takes no rows.
            for (int p = 1; p <= presetCount && grid.Columns.Count > 0; p++)
            {
                int row = grid.Rows.Add();
                grid.Rows[row].HeaderCell.Value = p.ToString();
                // Fixed presets cannot be overwritten.
                if (function == GroupPresetFunction.Save && p <= lastFixedPreset)
                    grid.Rows[row].DefaultCellStyle.ForeColor = SystemColors.GrayText;
            }

            int col = 0;
            foreach (CalderixDevice device in devices)
            {
                foreach (DataType data in device.Data)
                {
                    PresetName presetName = data as PresetName;
                    if (presetName != null && presetName.Nr >= 1 && presetName.Nr <= presetCount)
                    {
                        // Row index is Nr - 1, so preset 1 lands in row 0.
                        grid[col, presetName.Nr - 1].Value = presetName;
                        presetName.NewData += new EventHandler(presetName_NewData);
                        cleanUpList.Add(presetName);
                    }
                }
                col++;
            }

            // Attached only after the rows are filled, so selections made while adding rows do not
            // set number.
            grid.SelectionChanged += new EventHandler(grid_SelectionChanged);

            // Opens on the first device's current preset.
            int current = 0;
            if (devices.Count > 0 && devices[0].CurrentPresetName != null)
                current = devices[0].CurrentPresetName.Nr;
            if (current >= 1 && current <= presetCount && grid.Columns.Count > 0)
                grid.CurrentCell = grid[0, current - 1];
            // Called once directly so that number, the name box and OK match the opening selection
            // even when no SelectionChanged fires.
            grid_SelectionChanged(grid, EventArgs.Empty);
        }

        private void initGrid()
        {
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToOrderColumns = false;
            grid.AllowUserToResizeRows = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.BackgroundColor = SystemColors.Window;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.RowHeadersVisible = true;
            grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        }

        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            number = 0;
            if (grid.SelectedRows.Count > 0)
            {
                DataGridViewRow row = grid.SelectedRows[0];
                // Row index 0 is preset 1.
                number = row.Index + 1;
                if (function == GroupPresetFunction.Save)
                {
                    // The suggested name comes only from the first device's column. Names still
                    // flagged Readback are not copied into the box.
                    PresetName presetName = row.Cells.Count > 0 ? row.Cells[0].Value as PresetName : null;
                    if (presetName != null && !presetName.Readback)
                        textBoxName.Text = presetName.Name;
                }
            }
            updateButton();
        }

        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            updateButton();
        }

        private void updateButton()
        {
            if (function == GroupPresetFunction.Save)
                buttonOk.Enabled = number > lastFixedPreset && PresetName != "";
            else
                buttonOk.Enabled = number > 0;
        }

        private void presetName_NewData(object sender, EventArgs e)
        {
            // May come from the communication thread; the timer repaints the grid, which shows
            // the names (gray while waiting for readback).
            updateGrid = true;
        }

        private void gridUpdateTimer_Tick(object sender, EventArgs e)
        {
            // The timer can tick before Load has created the grid.
            if (updateGrid && grid != null)
            {
                // Cleared before Refresh, so a NewData arriving during the repaint sets it again
                // and triggers one more repaint on the next tick.
                updateGrid = false;
                grid.Refresh();
            }
        }

        private void GroupPreset_FormClosed(object sender, FormClosedEventArgs e)
        {
            foreach (PresetName presetName in cleanUpList)
            {
                // A new delegate for the same method and instance compares equal, so this removes
                // the one added in Load.
                presetName.NewData -= new EventHandler(presetName_NewData);
            }
        }
    }
}
