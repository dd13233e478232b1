using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Calderix.GUI;

namespace Calderix.Remote
{
    /// <summary>
    /// Lists devices (id, device, name) to pick the target of a preset import or export. With
    /// MultiSelect several rows can be chosen; SelectedDevice holds the chosen ids in list order.
    /// </summary>
    public partial class SelectDevice : Form
    {
        private int selectDeviceAddr = -1;

        public SelectDevice(Dict dict)
        {
            InitializeComponent();

            columnId.HeaderText = dict.Get(93);
            columnDevice.HeaderText = dict.Get(91);
            columnName.HeaderText = dict.Get(92);
            buttonOk.Text = dict.Get(86);
            buttonCancel.Text = dict.Get(87);
        }

        public bool MultiSelect
        {
            get { return grid.MultiSelect; }
            set { grid.MultiSelect = value; }
        }

        public void AddDevice(string deviceName, string name, int deviceAddr)
        {
            grid.Rows.Add(new object[] { deviceAddr, deviceName, name });
        }

        /// <summary>
        /// Selects only the row of the device with this id; an unknown id leaves no row selected.
        /// It is done again when the dialog is shown, since showing the grid selects its first row.
        /// </summary>
        public void Select(int deviceAddr)
        {
            selectDeviceAddr = deviceAddr;
            selectRow();
        }

        private void SelectDevice_Shown(object sender, EventArgs e)
        {
            if (selectDeviceAddr >= 0)
                selectRow();
        }

        private void selectRow()
        {
            grid.ClearSelection();
            foreach (DataGridViewRow row in grid.Rows)
            {
                if ((int)row.Cells[columnId.Index].Value == selectDeviceAddr)
                {
                    if (grid.IsHandleCreated)
                        grid.CurrentCell = row.Cells[columnId.Index];
                    row.Selected = true;
                }
            }
        }

        public List<int> SelectedDevice
        {
            get
            {
                List<int> list = new List<int>();
                foreach (DataGridViewRow row in grid.Rows)
                {
                    if (row.Selected)
                        list.Add((int)row.Cells[columnId.Index].Value);
                }
                return list;
            }
        }

        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            buttonOk.Enabled = grid.SelectedRows.Count > 0;
        }

        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }
}
