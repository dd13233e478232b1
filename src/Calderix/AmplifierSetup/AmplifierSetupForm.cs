/*
 * Shows the amplifier presets of one device, lets the user edit them, save them to .amp XML files,
 * load them from those files, and measure a new amplifier, sending every change back over the
 * shared CalderixCom link. Form1_Load subscribes to the link's events and queues one readback
 * request for each of the 100 preset slots. com_DataReceived matches the replies to the preset
 * list, moves the progress bar and switches to the grid once slot 100 arrives. Replies to tracked
 * requests are routed by the send ids kept in fields. Work that touches the UI is handed to the UI
 * thread through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Calderix.Communication.Types;
using Calderix.Communication;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;
using Calderix.Communication.Commands;


namespace Calderix.AmplifierSetup
{
    /// <summary>
    /// The upper panel of splitContainer holds either the preset grid or the AmplifierSetup
    /// measurement control. The lower panel holds the Close button, whose action depends on which
    /// of the two is showing.
    /// </summary>
    public class AmplifierSetupForm : Form
    {
        private delegate void AddDeviceDelegate(DeviceInfo info);
        /// <summary>
        /// A parameterless callback that lets a method queue itself again on the UI thread when it
        /// is called from a com event.
        /// </summary>
        private delegate void UpdateDelegate();
        /// <summary>
        /// Carries the progress value across the same thread hand-off for updateProgressbar.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(int value);

        /// <summary>
        /// Every request goes through this link. Its DataReceived and DataCanceled handlers are
        /// attached in Form1_Load and removed in FormClosed.
        /// </summary>
        private CalderixCom com;
        /// <summary>
        /// Has one entry per preset slot, numbered 1 to 100. Incoming preset replies are loaded
        /// into these entries, and loadAmpList builds the grid rows from them.
        /// </summary>
        private List<AmplifierPreset> amplifierPresets = new List<AmplifierPreset>();
        private int deviceAddr;

        private DataGridView grid;

        private const string textStartPage = "Please select your device in the list and press continue.";
        private const string textLoading = "Loading amplifier presets...";
        /// <summary>
        /// Created on the first load and reused after that. initAmpPage hides it.
        /// </summary>
        private ProgressBar progressLoading;

        private AmplifierSetup ampSetup;

        /// <summary>
        /// Holds the entry of the selected grid row and stays null until a row has been selected.
        /// The menu actions and the measurement flow read and change its AmpPreset.
        /// </summary>
        private AmpListEntry currentAction;

        /// <summary>
        /// Each of these holds the id of the last request of its kind. The com handlers compare
        /// incoming ids with them to route replies and cancellations. They start at -1 before any
        /// such request is sent.
        /// </summary>
        private int sendIdMeasurement = -1;
        private int sendIdNewAmpGain = -1;
        private int sendIdNewAmpPower = -1;
        private int sendIdSaveAmp = -1;

        /// <summary>
        /// Set while the measurement view is shown, so that buttonCancel returns to the grid
        /// instead of closing the form.
        /// </summary>
        private bool newAmpActive;

        /// <summary>
        /// The two readings arrive as separate replies. Both must be set before measurementFinished
        /// runs, and ampSetup_MeasurementEnd clears them for each new run.
        /// </summary>
        private AmpPower newAmpPower;
        private AmpGain newAmpGain;

        private IContainer components;
        private SplitContainer splitContainer;
        private Button buttonCancel;
        private ContextMenuStrip optionsMenu;
        private ToolStripMenuItem saveAmplifierToFileToolStripMenuItem;
        private ToolStripMenuItem loadAmplifierFromFileToolStripMenuItem;
        private ToolStripMenuItem editAmplifierToolStripMenuItem;
        private ToolStripMenuItem measureNewAmplifierToolStripMenuItem;
        private OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog;

        /// <summary>
        /// measurementAvailable only decides whether the measure menu entry is visible.
        /// </summary>
        public AmplifierSetupForm(CalderixCom com, int deviceAddr, bool measurementAvailable)
        {
            this.com = com;
            this.deviceAddr = deviceAddr;

            InitializeComponent();

            measureNewAmplifierToolStripMenuItem.Visible = measurementAvailable;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Appends the device address to the title, for example "Amplifier setup [ID: 3]".
            this.Text = String.Format("{0} [ID: {1}]", this.Text, deviceAddr);

            // Gives the upper panel 77% of the height. For a height of 262 this is 0.77 × 262 =
            // 201.74, which the cast truncates to 201.
            splitContainer.SplitterDistance = (int)(0.77 * splitContainer.Height);

            // The handlers are attached before readAmplifierPresets sends its requests, so the
            // replies to those requests reach com_DataReceived.
            com.DataReceived += new DataReceivedEventHandler(com_DataReceived);
            com.DataCanceled += new DataCanceledEventHandler(com_DataCanceled);

            readAmplifierPresets();
        }

        /// <summary>
        /// Resets the preset list, centres a progress bar in the upper panel and sends one readback
        /// request per slot. Nothing waits here: the replies arrive later through com_DataReceived.
        /// </summary>
        private void readAmplifierPresets()
        {
            amplifierPresets = new List<AmplifierPreset>();
            amplifierPresets.Clear();

            if (progressLoading == null)
            {
                progressLoading = new ProgressBar();
            }

            //set width and position
            progressLoading.Width = (int)(splitContainer.Panel1.Width * 0.8);
            // Centres the bar. For a panel 574 pixels wide, the width is 459 and Left is 287 − 229
            // = 58.
            progressLoading.Top = splitContainer.Panel1.Height / 2 - progressLoading.Height / 2;
            progressLoading.Left = splitContainer.Panel1.Width / 2 - progressLoading.Width / 2;
            //set maximum and minimum
            progressLoading.Maximum = 100;
            progressLoading.Minimum = 0;
            // A range of 0 to 100 matches the slot numbers, so the bar value can simply be the
            // number of the last slot received.
            progressLoading.Value = 0;
            //add progress bar to the panel.
            progressLoading.Parent = splitContainer.Panel1;
            progressLoading.Visible = true;

            // The slot number doubles as the progress value in com_DataReceived.
            for (int i = 1; i <= 100; i++)
            {
                AmplifierPreset ap = new AmplifierPreset(deviceAddr, i, "");
                // Both flags are set on each request and cleared in com_DataReceived once the
                // matching reply has been loaded.
                ap.Readback = true;
                ap.Changed = true;
                amplifierPresets.Add(ap);
                // The send id passed is 0, so replies are recognized by their type and by
                // SameElement rather than by a stored id.
                com.Send(ap, 5, 0);
            }
        }

        private void initAmpPage()
        {
            initAmpPage(true);
        }

        /// <summary>
        /// Shows the grid in the upper panel, building it on the first call. If loadList is true,
        /// the rows are rebuilt from the preset list. If it is false, the grid is only repainted,
        /// which is used after a preset object has been changed in place.
        /// </summary>
        private void initAmpPage(bool loadList)
        {
            newAmpActive = false;

            if (progressLoading != null)
            {
                progressLoading.Visible = false;
            }

            // The grid is created only once, so the SelectionChanged handler is attached a single
            // time.
            if (grid == null)
            {
                grid = new DataGridView();
                initGrid(grid);

                initampListColumns();

                grid.Parent = splitContainer.Panel1;
                grid.ContextMenuStrip = optionsMenu;
                grid.SelectionChanged += new EventHandler(grid_SelectionChanged);
            }
            grid.Visible = true;

            if (loadList)
            {
                loadAmpList();
            }
            else
            {
                grid.Refresh();
            }

            // The Close button starts disabled in the designer and is enabled only when the grid
            // appears, so it cannot be used while the presets are loading.
            buttonCancel.Enabled = true;
        }

        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            // With no selected row, currentAction keeps its previous value instead of becoming
            // null.
            if (grid.SelectedRows.Count > 0)
            {
                // Column 3 holds the Gain entry. loadAmpList builds all three entries of a row
                // from the same preset, so this one serves to reach AmpPreset.
                currentAction = grid.SelectedRows[0].Cells[3].Value as AmpListEntry;
            }
        }

        /// <summary>
        /// Hides the grid and shows the measurement control. The control is created and wired to
        /// its events only once, but Init runs on every entry.
        /// </summary>
        private void initNewAmpPage()
        {
            newAmpActive = true;
            grid.Visible = false;

            if (ampSetup == null)
            {
                ampSetup = new AmplifierSetup();
                ampSetup.StartMeasurement += new EventHandler(ampSetup_StartMeasurement);
                ampSetup.MeasurementEnd += new EventHandler(ampSetup_MeasurementEnd);
            }
            ampSetup.Init();
            ampSetup.Dock = DockStyle.Fill;
            ampSetup.Visible = true;
            ampSetup.Parent = splitContainer.Panel1;
        }

        /// <summary>
        /// After the device reports the end of a measurement, this requests the power and the gain
        /// for the channel chosen in ampSetup. Each request gets a fresh id. The readings are
        /// cleared first, so the completion check waits for two new replies. Nothing is sent if no
        /// row is selected.
        /// </summary>
        private void ampSetup_MeasurementEnd(object sender, EventArgs e)
        {

            if (currentAction != null)
            {
                newAmpGain = null;
                newAmpPower = null;
                sendIdNewAmpPower = com.GetNextSendId();
                com.Send(new GetAmpPower(currentAction.DeviceAddr, ampSetup.Channel, 10, sendIdNewAmpPower));

                sendIdNewAmpGain = com.GetNextSendId();
                com.Send(new GetAmpGain(currentAction.DeviceAddr, ampSetup.Channel, 10, sendIdNewAmpGain));
            }
        }

        /// <summary>
        /// Sends StartMeasure with a tracked id. The device's reply to it leads to
        /// measurementStarted through com_DataReceived.
        /// </summary>
        private void ampSetup_StartMeasurement(object sender, EventArgs e)
        {
            if (currentAction != null)
            {
                sendIdMeasurement = com.GetNextSendId();
                com.Send(new StartMeasure(currentAction.DeviceAddr, ampSetup.Channel, 5, sendIdMeasurement));
            }
        }

        /// <summary>
        /// Runs when the link gives up on a request. Only the tracked ids produce a message;
        /// cancellations of other ids are ignored.
        /// </summary>
        private void com_DataCanceled(object sender, DataCanceledEventArgs e)
        {
            if (e.SendId == sendIdMeasurement)
            {
                // A failed start only shows a message, and the measurement view stays as it is.
                MessageBox.Show("Please check your connections.", "No reply from device");
            }
            else if (e.SendId == sendIdSaveAmp)
            {
                MessageBox.Show("Please retry to save this amplifier !", "No reply from device");
            }
            else if (e.SendId == sendIdNewAmpGain || e.SendId == sendIdNewAmpPower)
            {
                MessageBox.Show("Please check your connections.", "No reply from device");
                // Re-enables the measurement control and the Close button so the user can retry.
                measurementFailed();
            }
        }

        /// <summary>
        /// Checks in this order: the measurement acknowledgement, then the two readings, then any
        /// preset reply whatever its id. The helpers it calls check InvokeRequired and requeue
        /// through BeginInvoke, so their UI work runs on the UI thread even when this handler is
        /// called on another one.
        /// </summary>
        private void com_DataReceived(object sender, DataReceivedEventArgs e)
        {

            if (e.Data.SendId == sendIdMeasurement)
            {
                measurementStarted();
            }
            else if (e.Data.SendId == sendIdNewAmpPower || e.Data.SendId == sendIdNewAmpGain)
            {
                // Each reading is recognized by its data type, so the power and gain replies may
                // arrive in either order.
                if (e.DecodedData.DataType is AmpGain)
                {
                    newAmpGain = (AmpGain)e.DecodedData.DataType;
                }
                else if (e.DecodedData.DataType is AmpPower)
                {
                    newAmpPower = (AmpPower)e.DecodedData.DataType;
                }
                else
                {
                    // A reply of neither type ends the measurement attempt, even if the other
                    // reading has already arrived.
                    measurementFailed();
                }

                // For example, if power arrives first, newAmpGain is still null and nothing
                // happens. When the gain reply follows, both are set and measurementFinished runs.
                if (newAmpPower != null && newAmpGain != null)
                {
                    measurementFinished();
                }
            }
            else if (e.DecodedData.DataType is AmplifierPreset)
            {
                // Every matching entry is loaded, and its flags are cleared to mark it as
                // received.
                foreach (AmplifierPreset sp in amplifierPresets)
                {
                    if (sp.SameElement(e.DecodedData.DataType))
                    {
                        sp.Load(e.DecodedData.DataType);
                        sp.Changed = false;
                        sp.Readback = false;

                        // Any exception from the progress update or the hand-off is discarded, so
                        // the loop goes on with the next entry.
                        try
                        {
                            updateProgressbar(sp.Nr);

                            // The grid is shown when the reply for slot 100 arrives, whatever the
                            // state of the other slots at that moment.
                            if (sp.Nr == 100)
                            {
                                UpdateDelegate setupList = new UpdateDelegate(initAmpPage);
                                // The parameterless initAmpPage overload runs on the UI thread and
                                // rebuilds the rows.
                                this.BeginInvoke(setupList);
                            }
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Called off the UI thread, it queues itself through BeginInvoke and returns. On the UI
        /// thread it does the work. measurementFinished and measurementFailed follow the same
        /// pattern.
        /// </summary>
        private void measurementStarted()
        {
            if (this.InvokeRequired)
            {
                UpdateDelegate sshow = new UpdateDelegate(measurementStarted);
                this.BeginInvoke(sshow);
            }
            else
            {
                ampSetup.MeasurementStarted();
                // The Close button stays disabled while the device measures. It is enabled again
                // when the measurement finishes or fails.
                buttonCancel.Enabled = false;
            }
        }

        /// <summary>
        /// If both readings pass IsAmpDataValid, they are written into the selected preset, which
        /// is renamed "untitled", and EditAmp opens as a modal dialog. On OK, the preset is sent
        /// with a new save id and the grid is repainted. On cancel, the measurement view returns.
        /// Invalid readings are handled as a failed measurement.
        /// </summary>
        private void measurementFinished()
        {
            if (this.InvokeRequired)
            {
                UpdateDelegate sshow = new UpdateDelegate(measurementFinished);
                this.BeginInvoke(sshow);
            }
            else
            {
                ampSetup.Enable();
                ampSetup.Visible = false;

                if (newAmpGain.IsAmpDataValid() && newAmpPower.IsAmpDataValid())
                {
                    currentAction.AmpPreset.Gain = newAmpGain.Gain;
                    currentAction.AmpPreset.PwrPeak = newAmpPower.Power;
                    // The placeholder name is set before the dialog opens, so the dialog starts
                    // from it.
                    currentAction.AmpPreset.Name = "untitled";
                    EditAmp editAmp = new EditAmp(currentAction.AmpPreset)
                    {
                        Owner = this
                    };

                    DialogResult res = editAmp.ShowDialog();

                    if (res == DialogResult.OK)
                    {
                        // Sets the same flags as the edit path before sending the preset back to
                        // the device.
                        currentAction.AmpPreset.Readback = false;
                        currentAction.AmpPreset.Changed = true;
                        sendIdSaveAmp = com.GetNextSendId();
                        com.Send(currentAction.AmpPreset, 5, sendIdSaveAmp);
                        // The preset was changed in place, so a repaint is enough and the slots
                        // are not read again.
                        initAmpPage(false);
                    }
                    else
                    {
                        // After a cancel, the preset object keeps the measured values and the
                        // placeholder name, although nothing has been sent.
                        ampSetup.Enable();
                        ampSetup.Visible = true;
                    }

                    buttonCancel.Enabled = true;
                }
                else
                {
                    MessageBox.Show("Please check your connections.", "Measurement failed");
                    measurementFailed();
                }
            }
        }

        /// <summary>
        /// Brings back the measurement control and the Close button so another measurement can be
        /// started.
        /// </summary>
        private void measurementFailed()
        {
            if (this.InvokeRequired)
            {
                UpdateDelegate sshow = new UpdateDelegate(measurementFailed);
                this.BeginInvoke(sshow);
            }
            else
            {
                ampSetup.Enable();
                ampSetup.Visible = true;
                buttonCancel.Enabled = true;
            }
        }


        /// <summary>
        /// Uses the bar's own BeginInvoke for the thread hand-off. The slot numbers 1 to 100 fit
        /// the bar's 0 to 100 range.
        /// </summary>
        private void updateProgressbar(int value)
        {
            if (progressLoading.InvokeRequired)
            {
                UpdateProgressBarDelegate d = new UpdateProgressBarDelegate(updateProgressbar);
                progressLoading.BeginInvoke(d, new object[] { value });

            }
            else
            {
                progressLoading.Value = value;
            }
        }

        /// <summary>
        /// Sets up a read-only grid with single full-row selection, so that currentAction always
        /// refers to one preset.
        /// </summary>
        private void initGrid(DataGridView grid)
        {
            // Not AutoSize: the docked grid would grow past its panel and lose its scroll bar,
            // and on Mono it repaints without end, so the options menu is never drawn.
            grid.AutoSize = false;
            // Fill mode shares the width according to the FillWeight values set in
            // initampListColumns.
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            grid.CellBorderStyle = DataGridViewCellBorderStyle.Single;

            grid.Dock = DockStyle.Fill;
            grid.AllowDrop = false;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.BackgroundColor = SystemColors.Window;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.AllowUserToOrderColumns = true;
            grid.RowHeadersVisible = false;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToResizeColumns = true;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

        }

        private void labelCalteZa_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Adds one row per preset in list order, starting with slot 1. A single array can be
        /// reused because Rows.Add copies its values into the new row's cells.
        /// </summary>
        private void loadAmpList()
        {
            grid.Rows.Clear();

            object[] o = new object[4];
            foreach (AmplifierPreset sp in amplifierPresets)
            {
                o[0] = sp.Nr;
                o[1] = new AmpListEntry(sp, AmpListType.Name);
                o[2] = new AmpListEntry(sp, AmpListType.PwrPeak);
                o[3] = new AmpListEntry(sp, AmpListType.Gain);
                grid.Rows.Add(o);
            }
            // Mono selects the first row without raising SelectionChanged; the menu needs its entry.
            grid_SelectionChanged(grid, EventArgs.Empty);
        }

        /// <summary>
        /// The fill weights are 22, 80, 40 and 40, a total of 182, so Name gets 80/182, about 44%
        /// of the width. The minimum widths stop columns from shrinking further.
        /// </summary>
        private void initampListColumns()
        {
            DataGridViewTextBoxColumn nrColumn = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn pwrPeakColumn = new DataGridViewTextBoxColumn();
            DataGridViewTextBoxColumn gainColumn = new DataGridViewTextBoxColumn();

            
            nrColumn.HeaderText = "Nr";
            nrColumn.FillWeight = 22f;
            nrColumn.MinimumWidth = 22;

            nameColumn.HeaderText = "Name";
            nameColumn.FillWeight = 80f;
            nameColumn.MinimumWidth = 80;

            pwrPeakColumn.HeaderText = "PwrPeak";
            pwrPeakColumn.FillWeight = 40f;
            pwrPeakColumn.MinimumWidth = 40;

            gainColumn.HeaderText = "Gain";
            gainColumn.FillWeight = 40f;
            gainColumn.MinimumWidth = 40;

            

            DataGridViewColumn[] columns = { nrColumn, nameColumn, pwrPeakColumn, gainColumn };

            foreach (DataGridViewColumn column in columns)
            {
                // Cells cannot be edited directly; changes are made through the EditAmp dialog.
                column.ReadOnly = true;
                column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            grid.Columns.AddRange(columns);
        }

        private void measureNewAmplifierToolStripMenuItem_Click(object sender, EventArgs e)
        {
            initNewAmpPage();
        }

        /// <summary>
        /// Keeps the characters the pattern or the two explicit checks accept and puts a space in
        /// place of every other one, so the length is kept. For example, "Amp #2/Left" becomes "Amp
        /// 2 Left.amp".
        /// </summary>
        private string getFileName(string name)
        {
            StringBuilder filename = new StringBuilder();
            Regex reg = new Regex("[A-Z|a-z|0-9|.|,| ]");

            for (int i = 0; i < name.Length; i++)
            {
                if (reg.IsMatch(name[i].ToString()) || name[i] == '-' || name[i] == '_')
                {
                    filename.Append(name[i]);
                }
                else
                {
                    filename.Append(' ');
                }
            }
            // Concatenating with the StringBuilder calls its ToString.
            return filename + ".amp";
        }

        /// <summary>
        /// Writes the selected preset as &lt;preset type="amplifier" version="1.0"&gt;&lt;amplifier
        /// name pwrpeak gain/&gt;&lt;/preset&gt;, the layout the loader expects. Each attribute is
        /// closed implicitly by the next WriteStartAttribute or element call.
        /// </summary>
        private void saveAmplifierToFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AmplifierPreset islot = currentAction.AmpPreset;

            saveFileDialog.FileName = getFileName(islot.Name);
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The XML is built completely in memory, so the file is only created once the
                // document is finished.
                MemoryStream ms = new MemoryStream();
                XmlTextWriter w = new XmlTextWriter(ms, Encoding.ASCII);

                //write document settings
                w.Formatting = Formatting.Indented;
                w.WriteStartDocument();

                w.WriteStartElement("preset");

                w.WriteStartAttribute("type");
                w.WriteValue("amplifier");

                w.WriteStartAttribute("version");
                w.WriteValue("1.0");

                w.WriteStartElement("amplifier");

                w.WriteStartAttribute("name");
                w.WriteValue(islot.Name);

                w.WriteStartAttribute("pwrpeak");
                // WriteValue formats numbers in the invariant XML form, for example a gain of 12.5
                // becomes "12.5", which matches the "." separator the loader uses.
                w.WriteValue(islot.PwrPeak);

                w.WriteStartAttribute("gain");
                w.WriteValue(islot.Gain);

                w.WriteEndElement();
                w.WriteEndElement();

                //flush xml writer to memory stream
                w.Flush();

                try
                {
                    // FileMode.Create replaces an existing file. File errors are shown in a
                    // message box.
                    FileStream fs = new FileStream(saveFileDialog.FileName, FileMode.Create);
                    ms.WriteTo(fs);
                    fs.Close();

                    w.Close();

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error");
                }
            }
        }

        /// <summary>
        /// Reads in two passes. The first finds the first preset element and checks its type and
        /// version. The second collects the amplifier attributes. The values are accepted only if
        /// the name is not empty and pwrpeak and gain are greater than 0; they are then written
        /// into the selected preset, sent to the device and repainted.
        /// </summary>
        private void loadAmplifierFromFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                //needed for converting xml string to double value
                NumberFormatInfo ni = new NumberFormatInfo();
                ni.NumberDecimalSeparator = ".";
                ni.PositiveSign = "+";
                ni.NegativeSign = "-";

                XmlTextReader reader = null;
                try
                {
                    reader = new XmlTextReader(openFileDialog.FileName);
                    // External resources are not resolved, and a DTD is ignored.
                    reader.XmlResolver = null;
                    reader.DtdProcessing = DtdProcessing.Ignore;
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Error");
                }

                // loadFile needs the exact type and version. newVersion marks an amplifier file
                // with any other version and leads to the upgrade message.
                bool loadFile = false;
                bool newVersion = false;
                //check if file type and version are ok
                if (reader != null)
                {
                    try
                    {

                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "preset")
                        {
                            string type = "";
                            string version = "";

                            while (reader.MoveToNextAttribute())
                            {
                                switch (reader.Name)
                                {
                                    case "type":
                                        type = reader.Value;
                                        break;
                                    case "version":
                                        version = reader.Value;
                                        break;
                                }
                            }
                            if (type == "amplifier" && version == "1.0")
                            {
                                loadFile = true;
                            }

                            if (type == "amplifier" && version != "1.0")
                            {
                                newVersion = true;
                            }
                            // Only the first preset element decides whether the file is accepted.
                            break;
                        }
                    }


                    if (loadFile)
                    {
                        string name = "";
                        int pwrPeak = -1;
                        double gain = -1;

                        // Reading continues where the first pass stopped. Every node named
                        // amplifier is examined, so with several of them the last values read win.
                        while (reader.Read())
                        {
                            if (reader.Name == "amplifier")
                            {
                                while (reader.MoveToNextAttribute())
                                {
                                    switch (reader.Name)
                                    {
                                        case "name":
                                            name = reader.Value;
                                            break;
                                        case "pwrpeak":
                                            try
                                            {
                                                // An integer is required: "120.5" fails to parse,
                                                // leaves -1 and is rejected by the check below.
                                                pwrPeak = Int32.Parse(reader.Value, ni);
                                            }
                                            catch
                                            {
                                                pwrPeak = -1;
                                            }
                                            break;
                                        case "gain":
                                            try
                                            {
                                                gain = Double.Parse(reader.Value, ni);
                                            }
                                            catch
                                            {
                                                gain = -1;
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        // For example, name "Stage L", pwrpeak "400" and gain "26.0" are accepted,
                        // while a pwrpeak of "0" is rejected.
                        if (name != "" && pwrPeak > 0 && gain > 0)
                        {
                            currentAction.AmpPreset.Name = name;
                            currentAction.AmpPreset.PwrPeak = pwrPeak;
                            currentAction.AmpPreset.Gain = gain;

                            sendIdSaveAmp = com.GetNextSendId();
                            // A fresh save id means a cancellation of this send shows the retry
                            // message.
                            com.Send(currentAction.AmpPreset, 5, sendIdSaveAmp);

                            grid.Refresh();
                        }
                        else
                        {
                            MessageBox.Show("File contains no valid data", "Error");
                        }
                    }
                    else if (newVersion)
                    {
                        MessageBox.Show("Please get new version of Calderix amplifier setup to load this file.", "New file format");
                    }
                    else
                    {
                        MessageBox.Show("Can't load file", "Error");
                    }
                    }
                    catch (Exception ex) when (ex is XmlException || ex is IOException)
                    {
                        MessageBox.Show(ex.Message, "Error");
                    }
                    finally
                    {
                        // Runs on every path once the reader exists, including exceptions of other
                        // types, which still propagate after it.
                        reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Opens EditAmp on the selected preset. On OK, the preset is sent with a new save id and
        /// the grid is repainted; on cancel, nothing is sent.
        /// </summary>
        private void editAmplifierToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditAmp editDialog = new EditAmp(currentAction.AmpPreset);
            DialogResult res = editDialog.ShowDialog();

            if (res == DialogResult.OK)
            {
                currentAction.AmpPreset.Changed = true;
                currentAction.AmpPreset.Readback = false;

                sendIdSaveAmp = com.GetNextSendId();
                com.Send(currentAction.AmpPreset, 5, sendIdSaveAmp);

                grid.Refresh();
            }

        }

        private void AmplifierSetupForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removal works with new delegate instances because delegates compare equal by target
            // and method. After this, the link no longer calls into the closed form.
            com.DataReceived -= new DataReceivedEventHandler(com_DataReceived);
            com.DataCanceled -= new DataCanceledEventHandler(com_DataCanceled);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // While the measurement view is open, the button returns to the grid without
            // reloading; otherwise it closes the form.
            if (newAmpActive)
            {
                newAmpActive = false;
                initAmpPage(false);
            }
            else
            {
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.optionsMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.saveAmplifierToFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadAmplifierFromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editAmplifierToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.measureNewAmplifierToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.optionsMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.buttonCancel);
            this.splitContainer.Size = new System.Drawing.Size(574, 262);
            this.splitContainer.SplitterDistance = 204;
            this.splitContainer.TabIndex = 0;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Enabled = false;
            this.buttonCancel.Location = new System.Drawing.Point(485, 17);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Close";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // optionsMenu
            // 
            this.optionsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveAmplifierToFileToolStripMenuItem,
            this.loadAmplifierFromFileToolStripMenuItem,
            this.editAmplifierToolStripMenuItem,
            this.measureNewAmplifierToolStripMenuItem});
            this.optionsMenu.Name = "optionsMenu";
            this.optionsMenu.Size = new System.Drawing.Size(199, 92);
            // 
            // saveAmplifierToFileToolStripMenuItem
            // 
            this.saveAmplifierToFileToolStripMenuItem.Name = "saveAmplifierToFileToolStripMenuItem";
            this.saveAmplifierToFileToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.saveAmplifierToFileToolStripMenuItem.Text = "Save amplifier to file";
            this.saveAmplifierToFileToolStripMenuItem.Click += new System.EventHandler(this.saveAmplifierToFileToolStripMenuItem_Click);
            // 
            // loadAmplifierFromFileToolStripMenuItem
            // 
            this.loadAmplifierFromFileToolStripMenuItem.Name = "loadAmplifierFromFileToolStripMenuItem";
            this.loadAmplifierFromFileToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.loadAmplifierFromFileToolStripMenuItem.Text = "Load amplifier from file";
            this.loadAmplifierFromFileToolStripMenuItem.Click += new System.EventHandler(this.loadAmplifierFromFileToolStripMenuItem_Click);
            // 
            // editAmplifierToolStripMenuItem
            // 
            this.editAmplifierToolStripMenuItem.Name = "editAmplifierToolStripMenuItem";
            this.editAmplifierToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.editAmplifierToolStripMenuItem.Text = "Edit amplifier";
            this.editAmplifierToolStripMenuItem.Click += new System.EventHandler(this.editAmplifierToolStripMenuItem_Click);
            // 
            // measureNewAmplifierToolStripMenuItem
            // 
            this.measureNewAmplifierToolStripMenuItem.Name = "measureNewAmplifierToolStripMenuItem";
            this.measureNewAmplifierToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.measureNewAmplifierToolStripMenuItem.Text = "Measure new amplifier";
            this.measureNewAmplifierToolStripMenuItem.Click += new System.EventHandler(this.measureNewAmplifierToolStripMenuItem_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Amplifier files|*.amp";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "amp";
            this.saveFileDialog.FileName = "untitled.amp";
            this.saveFileDialog.Filter = "Amplifier files|*.amp";
            // 
            // AmplifierSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(574, 262);
            this.Controls.Add(this.splitContainer);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(580, 290);
            this.Name = "AmplifierSetupForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Amplifier setup";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AmplifierSetupForm_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.optionsMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }

    /// <summary>
    /// Chooses which preset field an AmpListEntry presents. loadAmpList uses Name, PwrPeak and
    /// Gain.
    /// </summary>
    enum AmpListType
    {
        Options, Name, PwrPeak, Gain
    }
}
