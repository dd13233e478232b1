/*
 * Nested helper types for the master panel: a device list grid with status-colored cells, the
 * per-device record behind it, predicate wrappers for list searches, small UI and event-argument
 * classes, and array code that writes per-element sample delays and exports a two-input
 * configuration text. FocusLineDeviceList owns a panel that holds a DeviceListGrid. AddDevice
 * wraps one IdMap in four DeviceListEntry objects, one per column, so every cell reads the same
 * live record, and DataGridViewStatusCell colors each cell from that record's status whenever it
 * paints. Selection, right-clicks and Ctrl+D on the grid are turned into the Selected, CMenu and
 * HideDeviceList events, and the handlers share the last chosen id in a private field. BoxArray
 * reads the myline speaker data both to fill the stepdelay table and to write the configuration
 * stream.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.Communication.Commands;
using Calderix.LineDataManager;
using Calderix;

namespace Calderix.Focus
{
    public partial class MasterPanel : Panel
    {
        #region struct DeviceListColor

        /// <summary>
        /// Background colors for the device list; each getter builds a new opaque Color on every
        /// call.
        /// </summary>
        public struct DeviceListColor
        {
            public static Color Red    { get { return Color.FromArgb(255, 240, 87, 69); } }
            public static Color Orange { get { return Color.FromArgb(255, 234, 169, 82); } }
            public static Color Green  { get { return Color.FromArgb(255, 148, 208, 111); } }
        }
        #endregion

        #region class DataGridViewStatusColumn

        /// <summary>
        /// Column whose cell template is DataGridViewStatusCell, so every cell the grid creates for
        /// this column paints with a status-based background; all four list columns use this type.
        /// </summary>
        public class DataGridViewStatusColumn : DataGridViewTextBoxColumn
        {
            public DataGridViewStatusColumn()
            {
                CellTemplate = new DataGridViewStatusCell();
            }
        }
        #endregion DataGridViewStatusColumn

        #region class DataGridViewStatusCell

        /// <summary>
        /// Cell that picks its background from the row's device status just before drawing. It
        /// reads its own Value, which AddDevice always fills with a DeviceListEntry subclass, so
        /// the four cells of a row share one color.
        /// </summary>
        private class DataGridViewStatusCell : DataGridViewTextBoxCell
        {
            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, Object value, Object formattedValue, String errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                // For a value of any other type the cast gives null, and the cell paints with its
                // style unchanged.
                DeviceListEntry entry = this.Value as DeviceListEntry;
                if (entry != null)
                {
                    // Status 0 turns the cell red, and 1 or 2 turn it white; any other value keeps
                    // the background the style already had. Status is read at paint time, so a
                    // repaint is enough to show a changed status.
                    switch (entry.Status)
                    {
                        case 2: cellStyle.BackColor = Color.White; break;              // virtual
                        case 1: cellStyle.BackColor = Color.White; break;              // online
                        case 0: cellStyle.BackColor = DeviceListColor.Red; break;      // offline
                    }
                }
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue,  errorText, cellStyle, advancedBorderStyle, paintParts);
            }
        }
        #endregion

        #region class DeviceListGrid

        /// <summary>
        /// This subclass exists to switch on double buffering, which is protected on DataGridView
        /// and cannot be set from outside; it reduces flicker when the whole list repaints.
        /// </summary>
        internal class DeviceListGrid : DataGridView
        {
            public DeviceListGrid()
            {
                DoubleBuffered = true;
            }
        }
        #endregion DeviceListGrid

        #region class DeviceListEntry

        /// <summary>
        /// Cell value for the Status column and base class for the other column values. It holds a
        /// reference to the IdMap rather than copies of its fields, so later changes to that record
        /// appear on the next paint without re-adding the row.
        /// </summary>
        private class DeviceListEntry
        {
            protected IdMap idMap;

            public DeviceListEntry(IdMap idMap)
            {
                this.idMap = idMap;
            }

            /// <summary>
            /// Codes follow IdMap: 0 offline, 1 online, 2 virtual.
            /// </summary>
            public Int32 Status
            {
                get { return idMap.status; }
            }

            /// <summary>
            /// Text shown in the Status column; a code outside 0 to 2 displays "n/a".
            /// </summary>
            public override string ToString()
            {
                switch (Status)
                {
                    case 2: return "virtual";
                    case 1: return "online";
                    case 0: return "offline";
                    default: return "n/a";
                }
            }
        }
        #endregion DeviceListEntry

        #region class DeviceListIdEntry

        /// <summary>
        /// Value for the Id column, which is column 0. Selection, the context menu, removal and
        /// sorting all cast column 0 back to this type to read the numeric Id.
        /// </summary>
        private class DeviceListIdEntry : DeviceListEntry
        {
            public DeviceListIdEntry(IdMap idMap) : base(idMap) { }

            public override string ToString() 
            {
                return idMap.idstack.ToString();
            }

            /// <summary>
            /// Returns idstack, the same number that ToString shows as text.
            /// </summary>
            public Int32 Id
            {
                get { return idMap.idstack; }
            }
        }
        #endregion DeviceListIdEntry

        #region class DeviceListNameEntry

        /// <summary>
        /// Value for the Name column, showing deviceName.
        /// </summary>
        private class DeviceListNameEntry : DeviceListEntry
        {
            public DeviceListNameEntry(IdMap idMap) : base(idMap) { }

            public override string ToString()
            {
                return idMap.deviceName;
            }
        }
        #endregion DeviceListNameEntry

        #region class DeviceListTypeEntry

        /// <summary>
        /// Value for the Type column, showing deviceType.
        /// </summary>
        private class DeviceListTypeEntry : DeviceListEntry
        {
            public DeviceListTypeEntry(IdMap idMap) : base(idMap) { }

            public override string ToString()
            {
                return idMap.deviceType;
            }
        }
        #endregion DeviceListTypeEntry

        #region class FocusLineDeviceList
  
        /// <summary>
        /// Device list view: a Panel, hidden at first, that holds the grid. The owner places Table
        /// in its layout, toggles Visible, adds and removes rows per device, and listens to
        /// Selected, CMenu and HideDeviceList.
        /// </summary>
        public class FocusLineDeviceList
        {
            #region delegates

            /// <summary>
            /// Lets gridAddRows call itself through Control.Invoke when the caller is not on the
            /// grid's thread.
            /// </summary>
            private delegate void GridAddDelegate(object[] data);
            private delegate void RefreshCallback();
            #endregion

            #region public


            /// <summary>
            /// The panel is built first because the grid is parented to it; the panel fills its own
            /// parent and stays hidden until Visible is set. Grid settings and columns are in place
            /// before any row can be added.
            /// </summary>
            public FocusLineDeviceList()
            {
                panel = new Panel();
                panel.Dock = DockStyle.Fill;
                panel.Visible = false;

                grid = new DeviceListGrid();
                grid.Parent = panel;
                grid.KeyDown += new KeyEventHandler(grid_KeyDown);
                initGrid();
                initColumns();
            }

            /// <summary>
            /// Reads the Id from column 0 of the first selected row into devid and raises Selected
            /// with it. With no row selected, SelectedRows[0] throws, the catch sets devid to 0,
            /// and Selected still fires, carrying 0. Selecting the column 0 cell keeps the whole
            /// row selected in full-row mode.
            /// </summary>
            public int GetSelectedDeviceId()
            {
                if (grid.SelectedRows != null)
                {
                    try
                    {
                        devid = ((DeviceListIdEntry)grid[0, grid.SelectedRows[0].Index].Value).Id;
                        grid[0, grid.SelectedRows[0].Index].Selected = true;
                    }
                    catch
                    {
                        devid = 0;
                    }
                    // Selected is raised on every call, so each selection change, including one
                    // that clears the selection, reaches the listener.
                    if (this.Selected != null) { this.Selected(this, new IdSelectEventArgs(devid)); }
                }
                else
                {
                    if (this.Selected != null) { Selected(this, new IdSelectEventArgs(devid)); }
                }
                // devid keeps this value, and grid_MouseClick compares against it.
                return devid;
                
            }

            /// <summary>
            /// Ctrl+D inside the grid asks the owner to hide the list; the list does not hide
            /// itself.
            /// </summary>
            void grid_KeyDown(object sender, KeyEventArgs e)
            {
                if (e.Control && e.KeyCode == Keys.D)
                {
                    if (this.HideDeviceList != null) { this.HideDeviceList(this, new EventArgs()); }
                }
            }

            public event EventHandler HideDeviceList;

            private void initGrid()
            {
                // Rows cannot be added, deleted or resized by the user, and only one full row can
                // be selected at a time.
                // Not auto-sized: docked to fill anyway, and Mono repaints an auto-sized grid endlessly.
                grid.AutoSize = false;
                grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
                grid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
                grid.Dock = DockStyle.Fill;
                grid.AllowDrop = false;
                grid.AllowUserToAddRows = false;
                grid.AllowUserToDeleteRows = false;
                grid.BackgroundColor = Color.White;
                grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                grid.MultiSelect = false;
                // Dragging columns changes only their display order; grid[0, row] indexes by
                // column Index, so it still reaches the Id column.
                grid.AllowUserToOrderColumns = true;
                grid.RowHeadersVisible = false;
                grid.AllowUserToResizeRows = false;
                grid.AllowUserToResizeColumns = true;
                grid.GridColor = System.Drawing.Color.LightGray;
                grid.ShowCellToolTips = false;
                grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                
            }
            /// <summary>
            /// Creates the columns Id, Name, Type and Status in that order; the order matters
            /// because the rest of the class reads ids from column index 0. FillWeight shares out
            /// the width by proportion: of 33+70+70+50 = 223, Id gets about 15 percent, Name and
            /// Type about 31 percent each and Status about 22 percent, while MinimumWidth stops
            /// each column shrinking below that many pixels.
            /// </summary>
            private void initColumns()
            {
                // cnId is kept in a field so grid_SortCompare can recognise the Id column by
                // reference.
                cnId = new DataGridViewStatusColumn();
                cnId.HeaderText = "Id";
                cnId.FillWeight = 33;
                cnId.MinimumWidth = 33;
                DataGridViewStatusColumn cnName = new DataGridViewStatusColumn();
                cnName.HeaderText = "Name";
                cnName.FillWeight = 70;
                cnName.MinimumWidth = 70;
                DataGridViewStatusColumn cnType = new DataGridViewStatusColumn();
                cnType.HeaderText = "Type";
                cnType.FillWeight = 70;
                cnType.MinimumWidth = 70;
                DataGridViewStatusColumn cnStatus = new DataGridViewStatusColumn();
                cnStatus.HeaderText = "Status";
                cnStatus.FillWeight = 50;
                cnStatus.MinimumWidth = 50;

                DataGridViewColumn[] arrGridColmn = { cnId, cnName, cnType, cnStatus };
                foreach (DataGridViewColumn col in arrGridColmn)
                {
                    // All columns are read-only and use Fill mode, so their widths follow the
                    // weights as the panel resizes.
                    col.ReadOnly = true;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    
                }

                grid.Columns.AddRange(arrGridColmn);

                // Handlers are attached only after the columns exist; SelectionChanged leads into
                // GetSelectedDeviceId.
                grid.SortCompare += new DataGridViewSortCompareEventHandler(grid_SortCompare);
                grid.MouseClick += new MouseEventHandler(grid_MouseClick);
                grid.SelectionChanged += new EventHandler(grid_SelectionChanged);
            }

            private void grid_SelectionChanged(object sender, EventArgs e)
            {
                GetSelectedDeviceId();
            }

            /// <summary>
            /// Right-click handler. It raises CMenu only when the clicked row's Id equals devid,
            /// the id already selected, and it then selects that row, which fires SelectionChanged
            /// and updates devid. So a right-click on another row only selects it, and the next
            /// right-click on it opens the menu. Clicks on headers or empty space give a negative
            /// index and are ignored.
            /// </summary>
            private void grid_MouseClick(object sender, MouseEventArgs e)
            {
                //right button
                if (e.Button == MouseButtons.Right)
                {
                    int rowId = grid.HitTest(e.X, e.Y).RowIndex;
                    int colId = grid.HitTest(e.X, e.Y).ColumnIndex;
                    //is point on Cell
                    if (rowId >= 0 && colId >= 0)
                    {
                        int newdevid = ((DeviceListIdEntry)grid[0, rowId].Value).Id;
                        //if devid correct
                        if (devid == newdevid)
                        {
                            // The position passed on is in grid client coordinates, as the mouse
                            // event reports it.
                            if (this.CMenu != null) { this.CMenu(this, new ContextMenuEventArgs(devid, new Point(e.X, e.Y))); }
                        }
                        grid[0, rowId].Selected = true;
                    }
                }
                
            }

            /// <summary>
            /// Sets devid from column 0 of the clicked row and raises Selected; header cells report
            /// a negative index and are skipped.
            /// </summary>
            private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0) //means not the column or row header's cell
                {
                    devid = ((DeviceListIdEntry)grid[0, e.RowIndex].Value).Id;
                    if (this.Selected != null) { this.Selected(this, new IdSelectEventArgs(devid)); }
                }
            }

            /// <summary>
            /// Custom ordering for the Id column only. When both values are DeviceListIdEntry, the
            /// difference of the ids gives a numeric order, so 9 sorts before 10, whereas comparing
            /// text would put "10" first. For other columns Handled stays false and the grid's
            /// default comparison applies.
            /// </summary>
            void grid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
            {
                if (e.Column == cnId)
                {
                    DeviceListIdEntry entry1 = e.CellValue1 as DeviceListIdEntry;
                    DeviceListIdEntry entry2 = e.CellValue2 as DeviceListIdEntry;

                    if (entry1 != null && entry2 != null)
                    {
                        e.SortResult = entry1.Id - entry2.Id;
                        e.Handled = true;
                    }
                }
            }

            public event IdSelectEventHandler Selected;
            public event ContextMenuEventHandler CMenu;

            /// <summary>
            /// Scans every row and remembers the index of the last row whose column 0 Id equals
            /// deviceAddr, then removes only that row; if nothing matches, no row is removed. Cells
            /// that are not DeviceListIdEntry throw on the cast and are skipped. RefreshRequest is
            /// set in either case.
            /// </summary>
            public void RemoveDevice(int deviceAddr)
            {
                int rownr = -1;
                for (int i = 0; i < grid.RowCount; i++)
                {
                    try
                    {
                        if (((DeviceListIdEntry)grid[0, i].Value).Id == deviceAddr)
                            rownr = i;
                    }
                    catch
                    { }
                }
                if (rownr >= 0)
                    grid.Rows.RemoveAt(rownr);

                RefreshRequest = true;
            }

            /// <summary>
            /// One IdMap feeds all four cells of the new row, in the column order Id, Name, Type,
            /// Status; the plain DeviceListEntry comes last because its ToString gives the status
            /// text.
            /// </summary>
            public void AddDevice(IdMap device)
            {
                object[] data = { 
                                    new DeviceListIdEntry(device),
                                    new DeviceListNameEntry(device), 
                                    new DeviceListTypeEntry(device), 
                                    new DeviceListEntry(device)
                                };
                gridAddRows(data);
                // RefreshRequest is a public flag for the owner to read; this class only ever sets
                // it to true.
                RefreshRequest = true;
            }

            /// <summary>
            /// Removes every row but leaves the columns, the handlers and devid as they are.
            /// </summary>
            public void Clear()
            {
                grid.Rows.Clear();
            }

            /// <summary>
            /// Shows or hides the containing panel, and the grid with it.
            /// </summary>
            public bool Visible
            {
                get { return panel.Visible; }
                set { panel.Visible = value; }
            }

            /// <summary>
            /// The panel to place in the owner's layout; the same object as the public panel field.
            /// </summary>
            public Panel Table
            {
                get { return panel; }
            }

            public bool RefreshRequest = true;

            /// <summary>
            /// Forces a repaint, which re-reads each entry's live status and so updates colors and
            /// status text.
            /// </summary>
            public void Refresh()
            {
                grid.Refresh();
            }
            #endregion


            #region private

            /// <summary>
            /// Appends one row from data, which must hold one value per column in column order.
            /// When called from another thread it runs itself again on the grid's thread through
            /// Invoke, which waits until the row has been added. Any exception on either path is
            /// caught and dropped, so a failed add leaves no row and reports nothing.
            /// </summary>
            private void gridAddRows(object[] data)
            {
                try
                {
                    if (grid.InvokeRequired)
                    {
                        GridAddDelegate d = new GridAddDelegate(gridAddRows);
                        grid.Invoke(d, new object[] { data });
                    }
                    else
                    {
                        grid.Rows.Add(data);
                        // The new row is fixed at 18 px (Mono draws no text in 15), and rows cannot
                        // be resized by the user.
                        grid.Rows[grid.Rows.Count - 1].Height = 18;
                    }
                }
                catch
                { }
            }

            /// <summary>
            /// Id of the row last selected or clicked; 0 after a selection read that found no row.
            /// </summary>
            private int devid;
            private DataGridViewStatusColumn cnId;
            /// <summary>
            /// Public, and also exposed through Table.
            /// </summary>
            public Panel panel;
            private DataGridView grid;
            #endregion
        }
        #endregion FocusLineDeviceList

        #region sub class BoxArray

        public partial class BoxArray
        {
            /// <summary>
            /// Converts one beam's speaker delays to whole samples. Then, for both beams, it moves
            /// a shared part of each group of four element delays into a per-box value. The box
            /// pass always covers beams 1 and 2, four boxes and element slots 1 to 16, whatever
            /// beamnr and spkcount are, and it writes box slots 17 to 20.
            /// </summary>
            private void SetLFdelay(int beamnr, int spkcount, int BoxID)
            {
                // Threshold in samples: a box is adjusted only when its largest element delay is
                // above 170.
                int lf_tresh = 170;
                int delaymin;
                int res;
                int res1 = 0;
                int min;
                int max;
                int boxes = 4;
                int res2;


                for (int i = 1; i <= spkcount; i++)																//calculate LFdelay in samples
                {
                    // The cast truncates toward zero; for example, 0.004 times 48000 gives 192.
                    myline.LineDaten.stepdelay[beamnr, i].delay = (Int32)(myline.speaker[i].delay[beamnr] * myline.samplerate);
                    myline.LineDaten.stepdelay[beamnr, i].changed = true;
                    // These entries take setup.BoxId, while the entries written below take the
                    // BoxID argument.
                    myline.LineDaten.stepdelay[beamnr, i].id = setup.BoxId;
                    myline.LineDaten.changed = true;
                }

                // Box boxnr owns element slots boxnr*4+1 to boxnr*4+4 and its own value in slot
                // 17+boxnr; for example, box 2 owns slots 9 to 12 and slot 19.
                for (int beam = 1; beam <= 2; beam++)								//beams
                    for (int boxnr = 0; boxnr <= boxes-1; boxnr++)
                    {
                        // Reset for each box; min starts at 100000, so an element delay at or
                        // above that never lowers it.
                        max = 0;
                        min = 100000;

                        for (int i = 1; i <= 4; i++)
                        {
                            if (myline.LineDaten.stepdelay[beam, i + boxnr*4].delay < min) 
                                min = myline.LineDaten.stepdelay[beam, i + boxnr*4].delay;
                            if (myline.LineDaten.stepdelay[beam, i + boxnr*4].delay > max) 
                                max = myline.LineDaten.stepdelay[beam, i + boxnr*4].delay;
                        }

                        // Requires both a long delay (over 170) and a minimum above 2; a minimum
                        // of at least 3 keeps delaymin from going negative.
                        if (max > lf_tresh && min > 2)
                        {
                            // Rounds min down to an even number and subtracts 2. For example, min
                            // 201 or 200 both give 2*100-2 = 198, which leaves the shortest
                            // element 3 or 2 samples after the shift; min 3 gives 0.
                            delaymin = (2 * (min / 2)) - 2;

                            res1 = myline.LineDaten.stepdelay[beam, 17 + boxnr].delay;
                            // The box slot stores half of delaymin, for example 99 for 198;
                            // delaymin is always even, so no remainder is lost.
                            myline.LineDaten.stepdelay[beam, 17 + boxnr].delay = (delaymin / 2);
                            myline.LineDaten.stepdelay[beam, 17 + boxnr].id = BoxID;
                            myline.LineDaten.stepdelay[beam, 17 + boxnr].changed = true;

                            // Each of the four element delays drops by delaymin; changed is set
                            // only when the value actually moves, which it does not when delaymin
                            // is 0.
                            for (int i = 1; i <= 4; i++)
                            {
                                res2 = myline.LineDaten.stepdelay[beam, i + boxnr * 4].delay;
                                myline.LineDaten.stepdelay[beam, i + boxnr * 4].delay = myline.LineDaten.stepdelay[beam, i + boxnr * 4].delay - delaymin;
                                myline.LineDaten.stepdelay[beam, i + boxnr * 4].id = BoxID;
                                if (res2 != myline.LineDaten.stepdelay[beam, i + boxnr * 4].delay) myline.LineDaten.stepdelay[beam, i + boxnr * 4].changed = true;
                            }
                        }
                        else
                        {
                            // For a box that is not adjusted, its slot is set to 1 and marked
                            // changed, and the element delays keep their converted values.
                            res = myline.LineDaten.stepdelay[beam, 17 + boxnr].delay;
                            myline.LineDaten.stepdelay[beam, 17 + boxnr].delay = 1;
                            myline.LineDaten.stepdelay[beam, 17 + boxnr].id = BoxID;
                            myline.LineDaten.stepdelay[beam, 17 + boxnr].changed = true;
                        }

                    }


            }

       
            private void SetPregain(
                bool spliton, 
                int BoxID)
            {
            }

            /// <summary>
            /// Builds a text configuration for one box with two inputs, one per beam, and returns
            /// it in a MemoryStream. Each input overrides one internal filter per speaker with that
            /// beam's gain and delay from myline, then adds an external filter block: a fixed peak
            /// filter at 12000 and a fourth-order high-pass whose frequency comes from speaker 1.
            /// DeviceName and Version are placed between quotes exactly as given. The returned
            /// stream's Position is at its end, so a reader must seek back to 0 first.
            /// </summary>
            public MemoryStream SaveDSPDataBox(string DeviceName, string Version)
            {
                Encoding utf8 = Encoding.UTF8;
                // Fixed separators make the numbers independent of the current culture: 2.5 is
                // written as "2.5" even where the local decimal mark is a comma, and no group
                // separator appears.
                NumberFormatInfo numInfo = new NumberFormatInfo();
                numInfo.NumberDecimalSeparator = ".";
                numInfo.NumberGroupSeparator = "";
                numInfo.PositiveSign = "+";
                numInfo.NegativeSign = "-";

                // The buffer is preset to 16000 bytes and writing starts at 0; the length is cut
                // to the written size at the end, and longer output simply grows the stream.
                MemoryStream writer = new MemoryStream();
                StreamWriter myWriter = new StreamWriter(writer, utf8);
                writer.SetLength(16000);
                myWriter.BaseStream.Seek(0, SeekOrigin.Begin);
                // AutoFlush pushes each line into the MemoryStream at once, so writer.Position is
                // exact when the length is trimmed, without a separate Flush.
                myWriter.AutoFlush = true;

                String line = "\"GLC\"";
                myWriter.WriteLine(line);

                line = "\"Format\", \"GLL Configuration\"";
                myWriter.WriteLine(line);

                line = "\"FormatVersion\", \"1.01\"";
                myWriter.WriteLine(line);

                line = "";
                myWriter.WriteLine(line);

                line = "\"Configuration\"";
                myWriter.WriteLine(line);

                line = "    \"Used System\", \"" + DeviceName + "\", \"" + DeviceName + "\", \"LS\", 1.00, \"Calderix Audio AG\"";
                myWriter.WriteLine(line);

                line = "    \"Angle\", 0.00";
                myWriter.WriteLine(line);

                line = "    \"Elements\", 1";
                myWriter.WriteLine(line);

                line = "        \"Element\"";
                myWriter.WriteLine(line);

                line = "            \"Box Type\", \"" + DeviceName + "_v" + Version + "\"";
                myWriter.WriteLine(line);

                line = "            \"Gain\", 0.00";
                myWriter.WriteLine(line);

                line = "            \"Input Config\", \"Control\"";
                myWriter.WriteLine(line);

                line = "                \"Inputs\", 2";
                myWriter.WriteLine(line);

                line = "                    \"Input\"";
                myWriter.WriteLine(line);

                // The same text is written for the second beam.
                line = "                        \"Internal Filter\", \"keyFilterDef1\"";
                myWriter.WriteLine(line);

                line = "                            \"Override Setting\", \"Steerable\"";
                myWriter.WriteLine(line);

                // Number of speaker override blocks that follow in the first input.
                String entries = Convert.ToString(myline.no_of_speaker, numInfo);
                line = "                            \"Internal Filters To Override\", " + entries;
                myWriter.WriteLine(line);

                // One override block per speaker, numbered 1 to no_of_speaker, with beam 1 values.
                for (int spknr = 1; spknr <= myline.no_of_speaker; spknr++)
                {
                    line = "                                \"Override Internal Filter\", \"" + Convert.ToString(spknr, numInfo) + "\"";
                    myWriter.WriteLine(line);
                    line = "                                    \"GFB\"";
                    myWriter.WriteLine(line);
                    line = "                                    \"Format\", \"General Lspk\"";
                    myWriter.WriteLine(line);
                    line = "                                    \"FormatVersion\", \"1.0\"";
                    myWriter.WriteLine(line);
                    line = "";
                    myWriter.WriteLine(line);
                    line = "                                    \"Bypass\", \"No\"";
                    myWriter.WriteLine(line);
                    // Converts the gain ratio to decibels as 10*log10: a ratio of 1 gives 0, 2
                    // gives about 3.01 and 0.5 about -3.01; a ratio of 0 gives negative infinity.
                    Double gaind = Math.Log10(myline.speaker[spknr].gain[1]) * 10;
                    line = "                                    \"Gain\", " + Convert.ToString(gaind, numInfo);
                    myWriter.WriteLine(line);
                    // The delay is scaled by 1000, so 0.0025 is written as 2.5.
                    line = "                                    \"Delay\", " + Convert.ToString(myline.speaker[spknr].delay[1] * 1000, numInfo);
                    myWriter.WriteLine(line);
                    line = "                                    \"Invert Polarity\", \"No\"";
                    myWriter.WriteLine(line);
                    line = "";
                    myWriter.WriteLine(line);
                    line = "                                    \"Filters\", 0";
                    myWriter.WriteLine(line);
                    line = "";
                    myWriter.WriteLine(line);
                }

                // External filter block for input 1: a fixed peak filter named HC1 and a high-pass
                // named HP1.
                line = "                            \"External Filter\"";
                myWriter.WriteLine(line);
                line = "                                \"GFB\"";
                myWriter.WriteLine(line);
                line = "                                \"Format\", \"General Lspk\"";
                myWriter.WriteLine(line);
                line = "                                \"FormatVersion\", \"1.0\"";
                myWriter.WriteLine(line);
                line = "";
                myWriter.WriteLine(line);
                line = "                                \"Bypass\", \"No\"";
                myWriter.WriteLine(line);
                line = "                                \"Gain\", 0.00";
                myWriter.WriteLine(line);
                line = "                                \"Delay\", 0.00";
                myWriter.WriteLine(line);
                line = "                                \"Invert Polarity\", \"No\"";
                myWriter.WriteLine(line);
                line = "";
                myWriter.WriteLine(line);
                line = "                                \"Filters\", 2";
                myWriter.WriteLine(line);
                line = "                                \"Filter\", \"HC1\", \"\"";
                myWriter.WriteLine(line);
                line = "                                    \"Kind of Filter\", \"IIR Filter\"";
                myWriter.WriteLine(line);
                line = "                                    \"Bypass\", \"No\"";
                myWriter.WriteLine(line);
                line = "                                    \"Gain\", 0.00";
                myWriter.WriteLine(line);
                line = "                                    \"Delay\", 0.00";
                myWriter.WriteLine(line);
                line = "                                    \"Type\", \"Peak\"";
                myWriter.WriteLine(line);
                line = "                                    \"Shape\", \"Sallen-Key\"";
                myWriter.WriteLine(line);
                line = "                                    \"Order\", 2";
                myWriter.WriteLine(line);
                line = "                                    \"Frequency\", 12000.00";
                myWriter.WriteLine(line);
                line = "                                    \"Alignment\", \"None\"";
                myWriter.WriteLine(line);
                line = "                                    \"Q Factor\", 6.00";
                myWriter.WriteLine(line);
                line = "                                    \"Parametric Gain\", 0.00";
                myWriter.WriteLine(line);
                line = "";
                myWriter.WriteLine(line);
                line = "                                \"Filter\", \"HP1\", \"\"";
                myWriter.WriteLine(line);
                line = "                                    \"Kind of Filter\", \"IIR Filter\"";
                myWriter.WriteLine(line);
                line = "                                    \"Bypass\", \"No\"";
                myWriter.WriteLine(line);
                line = "                                    \"Gain\", 0.00";
                myWriter.WriteLine(line);
                line = "                                    \"Delay\", 0.00";
                myWriter.WriteLine(line);
                line = "                                    \"Type\", \"High-Pass\"";
                myWriter.WriteLine(line);
                line = "                                    \"Shape\", \"Linkwitz-Riley\"";
                myWriter.WriteLine(line);
                line = "                                    \"Order\", 4";
                myWriter.WriteLine(line);
                // The high-pass frequency for beam 1 comes from speaker 1 alone and applies to the
                // whole input.
                String hipass = Convert.ToString(myline.speaker[1].hipass[1], numInfo);
                line = "                                    \"Frequency\", " + hipass;
                myWriter.WriteLine(line);
                line = "                                    \"Alignment\", \"-6dB\"";
                myWriter.WriteLine(line);
                line = "                                    \"Q Factor\", 1.00";
                myWriter.WriteLine(line);
                line = "                                    \"Parametric Gain\", 10.00";
                myWriter.WriteLine(line);
                line = "";
                myWriter.WriteLine(line);

                //second beam
                line = "                    \"Input\"";
                myWriter.WriteLine(line);

                line = "                        \"Internal Filter\", \"keyFilterDef1\"";
                myWriter.WriteLine(line);

                line = "                            \"Override Setting\", \"Steerable\"";
                myWriter.WriteLine(line);

                // The second input repeats the first one's layout with beam 2 values.
                entries = Convert.ToString(myline.no_of_speaker, numInfo);
                line = "                            \"Internal Filters To Override\", " + entries;
                myWriter.WriteLine(line);
                int speakers = myline.no_of_speaker;
                for (int spknr = 1; spknr <= myline.no_of_speaker; spknr++)
                {
                    // Override numbers continue after those of the first input; with 8 speakers
                    // this input uses 9 to 16.
                    line = "                                \"Override Internal Filter\", \"" + Convert.ToString(spknr + speakers, numInfo) + "\"";
                    myWriter.WriteLine(line);
                    line = "                                    \"GFB\"";
                    myWriter.WriteLine(line);
                    line = "                                    \"Format\", \"General Lspk\"";
                    myWriter.WriteLine(line);
                    line = "                                    \"FormatVersion\", \"1.0\"";
                    myWriter.WriteLine(line);
                    line = "";
                    myWriter.WriteLine(line);
                    line = "                                    \"Bypass\", \"No\"";
                    myWriter.WriteLine(line);
                    // Same decibel conversion as for beam 1, here from gain[2]; the delay below
                    // uses delay[2].
                    Double gaind = Math.Log10(myline.speaker[spknr].gain[2]) * 10;
                    line = "                                    \"Gain\", " + Convert.ToString(gaind, numInfo);
                    myWriter.WriteLine(line);
                    line = "                                    \"Delay\", " + Convert.ToString(myline.speaker[spknr].delay[2] * 1000, numInfo);
                    myWriter.WriteLine(line);
                    line = "                                    \"Invert Polarity\", \"No\"";
                    myWriter.WriteLine(line);
                    line = "";
                    myWriter.WriteLine(line);
                    line = "                                    \"Filters\", 0";
                    myWriter.WriteLine(line);
                    line = "";
                    myWriter.WriteLine(line);
                }

                line = "                            \"External Filter\"";
                myWriter.WriteLine(line);
                line = "                                \"GFB\"";
                myWriter.WriteLine(line);
                line = "                                \"Format\", \"General Lspk\"";
                myWriter.WriteLine(line);
                line = "                                \"FormatVersion\", \"1.0\"";
                myWriter.WriteLine(line);
                line = "";
                myWriter.WriteLine(line);
                line = "                                \"Bypass\", \"No\"";
                myWriter.WriteLine(line);
                line = "                                \"Gain\", 0.00";
                myWriter.WriteLine(line);
                line = "                                \"Delay\", 0.00";
                myWriter.WriteLine(line);
                line = "                                \"Invert Polarity\", \"No\"";
                myWriter.WriteLine(line);
                line = "";
                myWriter.WriteLine(line);
                line = "                                \"Filters\", 2";
                myWriter.WriteLine(line);
                line = "                                \"Filter\", \"HC2\", \"\"";
                myWriter.WriteLine(line);
                line = "                                    \"Kind of Filter\", \"IIR Filter\"";
                myWriter.WriteLine(line);
                line = "                                    \"Bypass\", \"No\"";
                myWriter.WriteLine(line);
                line = "                                    \"Gain\", 0.00";
                myWriter.WriteLine(line);
                line = "                                    \"Delay\", 0.00";
                myWriter.WriteLine(line);
                line = "                                    \"Type\", \"Peak\"";
                myWriter.WriteLine(line);
                line = "                                    \"Shape\", \"Sallen-Key\"";
                myWriter.WriteLine(line);
                line = "                                    \"Order\", 2";
                myWriter.WriteLine(line);
                line = "                                    \"Frequency\", 12000.00";
                myWriter.WriteLine(line);
                line = "                                    \"Alignment\", \"None\"";
                myWriter.WriteLine(line);
                line = "                                    \"Q Factor\", 6.00";
                myWriter.WriteLine(line);
                line = "                                    \"Parametric Gain\", 0.00";
                myWriter.WriteLine(line);
                line = "";
                myWriter.WriteLine(line);
                line = "                                \"Filter\", \"HP2\", \"\"";
                myWriter.WriteLine(line);
                line = "                                    \"Kind of Filter\", \"IIR Filter\"";
                myWriter.WriteLine(line);
                line = "                                    \"Bypass\", \"No\"";
                myWriter.WriteLine(line);
                line = "                                    \"Gain\", 0.00";
                myWriter.WriteLine(line);
                line = "                                    \"Delay\", 0.00";
                myWriter.WriteLine(line);
                line = "                                    \"Type\", \"High-Pass\"";
                myWriter.WriteLine(line);
                line = "                                    \"Shape\", \"Linkwitz-Riley\"";
                myWriter.WriteLine(line);
                line = "                                    \"Order\", 4";
                myWriter.WriteLine(line);
                // The beam 2 high-pass frequency is also taken from speaker 1.
                String hipass2 = Convert.ToString(myline.speaker[1].hipass[2], numInfo);
                line = "                                    \"Frequency\", " + hipass2;
                myWriter.WriteLine(line);
                line = "                                    \"Alignment\", \"-6dB\"";
                myWriter.WriteLine(line);
                line = "                                    \"Q Factor\", 1.00";
                myWriter.WriteLine(line);
                line = "                                    \"Parametric Gain\", 10.00";
                myWriter.WriteLine(line);
                line = "";
                myWriter.WriteLine(line);

                // Trims the preset 16000 bytes down to what was written, dropping the zero
                // padding; the position stays at the end.
                writer.SetLength(writer.Position);
                return writer;
            }

            #region Events

            /// <summary>
            /// Carries one progress value for SimulationProgressEventHandler; it cannot change
            /// after construction.
            /// </summary>
            public sealed class SimulationProgressEventArgs : EventArgs
            {
                double value;
                public double Value { get { return value; } }

                public SimulationProgressEventArgs(double value)
                {
                    this.value = value;
                }
            }
            public delegate void SimulationProgressEventHandler(object sender, SimulationProgressEventArgs e);

            /// <summary>
            /// Hands a finished Bitmap to BmpReadyHandler listeners; the reference is passed on as
            /// it is.
            /// </summary>
            public sealed class BmpReadyArgs : EventArgs
            {
                Bitmap mybmp;
                public Bitmap Mybmp { get { return mybmp; } }

                public BmpReadyArgs(Bitmap mybmp)
                {
                    this.mybmp = mybmp;
                }
            }
            public delegate void BmpReadyHandler(object sender, BmpReadyArgs e);

            #endregion

        }
        #endregion boxarray


        #region class IdMap

        /// <summary>
        /// Per-device record. The device list entries hold it by reference and read status,
        /// idstack, deviceName and deviceType from it whenever they paint or are compared.
        /// </summary>
        public class IdMap
        {
            public String deviceType = "";
            public String deviceName = "";
            public int idspk;
            public int idstack;
            public bool isstack;
            public bool stackmaster;

            //offline = 0
            //online = 1
            //virtual = 2
            public int status;
            public int stackstatus;
            public int channel;
            public bool visible = true;
            public bool bassstack = false;
        }
        #endregion ID map
        
        #region class StackLineStatus

        /// <summary>
        /// Pairs an id with a status code; both default to 0.
        /// </summary>
        private class StackLineStatus
        {
            public int id;
            public int status;
        }
        #endregion class StackLineStatus

        #region class IsSpeakerWithDeviceAddr

        /// <summary>
        /// Wraps a device address in a Predicate&lt;IdMap&gt; for list searches such as Find or
        /// FindAll: a record matches when its idstack equals the address.
        /// </summary>
        private class IsSpeakerWithDeviceAddr
        {
            int deviceAddr;
            public IsSpeakerWithDeviceAddr(int deviceAddr)
            {
                this.deviceAddr = deviceAddr;
            }

            /// <summary>
            /// Each get returns a new delegate bound to this instance's address.
            /// </summary>
            public Predicate<IdMap> Match
            {
                get { return IsMatch; }
            }

            private bool IsMatch(IdMap d)
            {
                //slave
                if (d.idstack == deviceAddr) { return true; }
                return false;
            }
        }
        #endregion class IsSpeakerWithDeviceAddr

        #region class IsDataTypeFromDeviceAddr

        /// <summary>
        /// Predicate over DataType that matches on DeviceAddr.
        /// </summary>
        private class IsDataTypeFromDeviceAddr
        {
            int deviceAddr;
            public IsDataTypeFromDeviceAddr(int deviceAddr)
            {
                this.deviceAddr = deviceAddr;
            }

            public Predicate<DataType> Match
            {
                get { return IsMatch; }
            }

            private bool IsMatch(DataType d)
            {
                if (d.DeviceAddr == deviceAddr) { return true; }
                return false;
            }
        }
        #endregion class IsDataTypeFromDeviceAddr

        #region class IsLineFocusParameterFromDeviceAddr

        /// <summary>
        /// Reads each item as LineFocusParameters and matches on its DeviceAddr, so the list
        /// searched is expected to hold items of that type.
        /// </summary>
        private class IsLineFocusParameterFromDeviceAddr
        {
            int deviceAddr;
            public IsLineFocusParameterFromDeviceAddr(int deviceAddr)
            {
                this.deviceAddr = deviceAddr;
            }

            public Predicate<DataType> Match
            {
                get { return IsMatch; }
            }

            private bool IsMatch(DataType d)
            {
                if ((d as LineFocusParameters).DeviceAddr == deviceAddr) { return true; }
                return false;
            }
        }
        #endregion class IsLineFocusParameterFromDeviceAddr

        #region class IsLineFocusParameterFromVirtualDeviceAddr

        /// <summary>
        /// Like IsLineFocusParameterFromDeviceAddr, but matches VirtualId against the address.
        /// </summary>
        private class IsLineFocusParameterFromVirtualDeviceAddr
        {
            int deviceAddr;
            public IsLineFocusParameterFromVirtualDeviceAddr(int deviceAddr)
            {
                this.deviceAddr = deviceAddr;
            }

            public Predicate<DataType> Match
            {
                get { return IsMatch; }
            }

            private bool IsMatch(DataType d)
            {
                if ((d as LineFocusParameters).VirtualId == deviceAddr) { return true; }
                return false;
            }
        }
        #endregion class IsLineFocusParameterFromVirtualDeviceAddr

        #region class IsLineDataSetFromDeviceAddr

        /// <summary>
        /// Predicate over LineDataSet that matches global_adr against the address.
        /// </summary>
        private class IsLineDataSetFromDeviceAddr
        {
            int deviceAddr;
            public IsLineDataSetFromDeviceAddr(int deviceAddr)
            {
                this.deviceAddr = deviceAddr;
            }

            public Predicate<LineDataSet> Match
            {
                get { return IsMatch; }
            }

            private bool IsMatch(LineDataSet d)
            {
                if (d.global_adr == deviceAddr) { return true; }
                return false;
            }
        }
        #endregion class IsLineDataSetFromDeviceAddr

        #region class IsSpkInArrayInSpklist

        /// <summary>
        /// Predicate over IdMap that matches idstack against the given stack address; the test is
        /// the same as in IsSpeakerWithDeviceAddr.
        /// </summary>
        private class IsSpkInArrayInSpklist
        {
            int deviceAddr;
            public IsSpkInArrayInSpklist(int StackAddr)
            {
                this.deviceAddr = StackAddr;
            }

            public Predicate<IdMap> Match
            {
                get { return IsMatch; }
            }

            private bool IsMatch(IdMap d)
            {
                if (d.idstack == deviceAddr) { return true; }
                return false;
            }
        }
        #endregion class IsSpkInArrayInSpklist

        #region class CustomPanel

        /// <summary>
        /// Panel that swallows mouse-wheel input: the override does not call the base method, so
        /// the panel neither scrolls nor raises MouseWheel.
        /// </summary>
        private class CustomPanel : Panel
        {
            protected override void OnMouseWheel(MouseEventArgs e)
            {
            }
        }
        #endregion class CustomPanel

        #region class CheckTextToValue

        /// <summary>
        /// Result holder for a text-to-number check; it starts as 0.0 and not valid until a caller
        /// sets both fields.
        /// </summary>
        private class CheckTextToValue
        {
            public Double value;
            public Boolean valid;
            public CheckTextToValue()
            {
                value = 0.0; valid = false;
            }
        }
        #endregion class CheckTextToValue

        #region class FLabel

        /// <summary>
        /// Label whose text color defaults to white.
        /// </summary>
        private class FLabel : Label
        {
            public FLabel()
            {
                ForeColor = Color.White;
            }
        }
        #endregion class FLabel

        #region class ReadbackDataPackage
        /// <summary>
        /// Request for reading one block from a device with FocusBlockRead. Only the device address
        /// and block index vary per request; the other base arguments are fixed and timeout is set
        /// to 1000.
        /// </summary>
        private class ReadbackDataPackage : DataPackage
        {
            public ReadbackDataPackage(int deviceAddr, int blockindex) : base(deviceAddr, CommandId.FocusBlockRead, 1, blockindex, 0, -1, 0)
            {
                timeout = 1000;
            }
        }
        #endregion class ReadbackDataPackage

        #region class Readback
        /// <summary>
        /// State for collecting readback data from one device: rbwriter writes into rbstream, so
        /// bytes written through the writer build up in the stream, and the constructor creates
        /// both together.
        /// </summary>
        private class Readback
        {
            public int deviceadr;
            public int readbackbufferid;
            public MemoryStream rbstream;
            public BinaryWriter rbwriter;

            public Readback()
            {
                rbstream = new MemoryStream();
                rbwriter = new BinaryWriter(rbstream);
            }
        }
        #endregion class Readback

        #region EventHandler IdSelectEventArgs

        /// <summary>
        /// Event data carrying the selected device id, which is 0 when the list had no selected
        /// row.
        /// </summary>
        public sealed class IdSelectEventArgs : EventArgs
        {
            private int id;
            public IdSelectEventArgs(int id) { this.id = id; }
            public int Id { get { return id; } }
        }
        #endregion EventHandler IdSelectEventArgs

        #region EventHandler ContextMenuEventArgs

        /// <summary>
        /// Event data for the context menu: the device id and the click point in grid client
        /// coordinates.
        /// </summary>
        public sealed class ContextMenuEventArgs : EventArgs
        {
            private int id;
            private Point pos;
            public ContextMenuEventArgs(int id, Point position) { this.id = id; this.pos = position; }
            public int Id { get { return id; } }
            public Point Pos { get { return pos;  } }
        }
        #endregion EventHandler ContextMenuEventArgs
    }
}
