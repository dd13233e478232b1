/*
 * Lets the user pick speaker data, either from a database dialog or from a package file, choose a
 * preset number in a grid, and write that preset to each device in a list. On Load the grid gets
 * one column per device and one row per preset number. Each device's SpeakerPresetName objects are
 * placed in the cells and their NewData events are subscribed. The timer then redraws the grid
 * after any of those events, and FormClosed unsubscribes them all. The speaker and fspakMode
 * fields are the shared state: the Database and File buttons replace them and refresh the label
 * and Upload button through initSpeakerPreset, and the Upload handler reads them to decide what
 * each device receives.
 */
using Calderix.Communication.Types;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Calderix.GUI
{
    /// <summary>
    /// The order of the devices list sets the column order, and the grid cells, the preset lookup
    /// and the upload loop all follow that same order.
    /// </summary>
    public class SpeakerUpload : Form
    {
        /// <summary>
        /// DoubleBuffered is protected on DataGridView, so a subclass is needed to turn it on and
        /// keep the timer-driven refreshes from flickering.
        /// </summary>
        class DeviceGroupGrid : DataGridView
        {
            public DeviceGroupGrid()
            {
                DoubleBuffered = true;
            }
        }

        /// <summary>
        /// Supplies every visible text through Get(MessageID); the constructor assigns it before
        /// InitializeComponent.
        /// </summary>
        private Dict dict;
        /// <summary>
        /// Null means no speaker is chosen, and initSpeakerPreset then disables the Upload button.
        /// </summary>
        private SpeakerDatabase.CalderixSpeakerData speaker;
        private List<CalderixDevice> devices;
        DataGridView grid;
        /// <summary>
        /// Starts at 0 and only grows in initColumns, so an empty device list or all-zero preset
        /// counts give a grid with no rows.
        /// </summary>
        private int speakerPresetCount;
        /// <summary>
        /// Created in initData, so it stays null until Load has run.
        /// </summary>
        List<SpeakerPresetName> cleanUpList;
        /// <summary>
        /// Set by preset_NewData and cleared by the timer tick, which makes it a single
        /// pending-redraw flag.
        /// </summary>
        private bool updateGrid;
        /// <summary>
        /// True after a package file is loaded and false after a database selection; it picks the
        /// branch in buttonUpload_Click.
        /// </summary>
        private bool fspakMode = false;

        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainerMain;
        private Button buttonUpload;
        private Label labelSpeaker;
        private Button buttonDatabase;
        private Timer gridUpdateTimer;
        private Button buttonClose;
        private Label labelInfo3;
        private Label labelInfo2;
        private Label labelInfo1;
        private Button buttonFile;
        private OpenFileDialog openFileDialogFspak;

        /// <summary>
        /// The grid is not built here; it is created in the Load handler, after devices and speaker
        /// have been assigned.
        /// </summary>
        public SpeakerUpload(List<CalderixDevice> devices, SpeakerDatabase.CalderixSpeakerData speaker, Dict dict)
        {
            this.dict = dict;
            InitializeComponent();
            this.devices = devices;
            this.speaker = speaker;
        }

        void initColumns()
        {
            // One column per device, so for example three devices give three columns.
            DataGridViewColumn[] col = new DataGridViewColumn[devices.Count];

            int i = 0;

            foreach (CalderixDevice dev in devices)
            {
                // The row count is the largest preset count of any device, so devices with fewer
                // presets leave their lower cells empty.
                if (dev.SpeakerPresetCount > speakerPresetCount)
                {
                    speakerPresetCount = dev.SpeakerPresetCount;
                }

                // Column index follows the order of devices, and initData relies on the same order
                // when it fills cells.
                col[i] = new DataGridViewTextBoxColumn();
                // The name comes first, then the address: name "Amp" with address 3 gives "Amp ID:
                // 3".
                col[i].HeaderText = string.Format("{1} ID: {0}", dev.Alias.DeviceAddr, dev.Alias.Name);
                col[i].FillWeight = 80;
                col[i].MinimumWidth = 120;

                i++;
            }

            foreach (DataGridViewColumn c in col)
            {
                c.ReadOnly = true;
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            grid.Columns.AddRange(col);

            // Devices with 8 and 16 presets give 16 rows, with headers 1 to 16.
            for (int ii = 0; ii < speakerPresetCount; ii++)
            {
                grid.Rows.Add();
                grid.Rows[ii].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;

                string s = (ii + 1).ToString();


                // Row headers are sized to the displayed headers, so padding the first one widens
                // the whole row header column.
                if (ii == 0)
                {
                    s = "     " + s;
                }
                grid.Rows[ii].HeaderCell.Value = s;
            }
        }

        /// <summary>
        /// FullRowSelect together with MultiSelect off leaves at most one selected row, which
        /// buttonUpload_Click reads as SelectedRows[0].
        /// </summary>
        void initGrid()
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
            grid.MultiSelect = false;
            grid.AllowUserToOrderColumns = false;
            grid.RowHeadersVisible = true;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToResizeColumns = false;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
        }

        void initData()
        {
            // Labels the top-left corner above the column of row numbers.
            grid.TopLeftHeaderCell.Value = dict.Get(MessageID.Speaker);
            cleanUpList = new List<SpeakerPresetName>();

            // Advances once per device, even for a device with no presets, so each column stays
            // matched to its device.
            int c = 0;
            foreach (CalderixDevice dev in devices)
            {
                foreach (DataType dataType in dev.Data)
                {
                    SpeakerPresetName pn = dataType as SpeakerPresetName;
                    if (pn != null)
                    {
                        // Preset numbers are 1-based, so Nr 1 goes to row 0; numbers outside
                        // 1..speakerPresetCount are not shown but are still subscribed.
                        int row = pn.Nr - 1;

                        if ((row >= 0) && (row < speakerPresetCount))
                        {
                            // The cell holds the preset object itself, shown through its string
                            // conversion, and buttonUpload_Click reads it back with a cast.
                            grid[c, row].Value = pn;
                        }

                        // Each subscription is removed in SpeakerUpload_FormClosed, so every
                        // subscribed preset must be added to cleanUpList.
                        pn.NewData += preset_NewData;
                        cleanUpList.Add(pn);
                    }
                }
                c++;
            }
        }

        /// <summary>
        /// Coalesces any number of NewData events into at most one Refresh per tick, and the grid
        /// is only touched here on the UI thread.
        /// </summary>
        private void gridUpdateTimer_Tick(object sender, System.EventArgs e)
        {
            if (updateGrid)
            {
                updateGrid = false;
                // A full repaint makes every cell re-read the current text of its preset object.
                grid.Refresh();
            }
        }

        /// <summary>
        /// Only sets a flag; the redraw happens in gridUpdateTimer_Tick.
        /// </summary>
        void preset_NewData(object sender, System.EventArgs e)
        {
            updateGrid = true;
        }

        private void SpeakerUpload_Load(object sender, System.EventArgs e)
        {
            // The grid must exist and be parented before it is configured, and initColumns must
            // run before initData because it sets speakerPresetCount and creates the cells that
            // initData writes to.
            grid = new DeviceGroupGrid();
            // The grid goes into Panel2; the buttons and labels are in Panel1.
            grid.Parent = splitContainerMain.Panel2;

            initGrid();
            initColumns();
            initData();
            // Sets the label and the Upload button's state from the speaker passed to the
            // constructor, which may be null.
            initSpeakerPreset();

            buttonClose.Text = dict.Get(MessageID.Close);
            buttonDatabase.Text = dict.Get(MessageID.Database);
            buttonFile.Text = dict.Get(MessageID.File);
            buttonUpload.Text = dict.Get(MessageID.StartUpload);
            Text = dict.Get(MessageID.SpeakerUploadTitle);

            labelInfo1.Text = dict.Get(MessageID.NewSpeakerPreset);
            labelInfo2.Text = dict.Get(MessageID.ChooseAPresetNumber);
            labelInfo3.Text = dict.Get(MessageID.AndPressStartUpload);
        }

        void initSpeakerPreset()
        {
            if (speaker != null)
            {
                // Shows the speaker's text followed by its version in parentheses.
                labelSpeaker.Text = string.Format("{0} ({1})", speaker, speaker.Version);
                buttonUpload.Enabled = true;
            }
            else
            {
                labelSpeaker.Text = dict.Get(MessageID.NoSpeakerSelected);
                buttonUpload.Enabled = false;
            }
        }

        private void buttonUpload_Click(object sender, System.EventArgs e)
        {
            // 0 works as the "none" value because preset numbers start at 1.
            int presetNr = 0;

            // The preset number is read from the first device's column only; an empty cell there
            // leaves presetNr at 0 and the upload is refused.
            if (grid.SelectedRows.Count > 0)
            {
                // Selecting the row with header 5 gives the preset with Nr 5, provided the first
                // device has that preset.
                SpeakerPresetName pn = grid.SelectedRows[0].Cells[0].Value as SpeakerPresetName;

                if (pn != null)
                {
                    presetNr = pn.Nr;
                }
            }

            if (presetNr > 0)
            {
                SpeakerDatabase db = null;

                try
                {
                    string filename = "speaker.dat";

                    // Same path as in buttonDatabase_Click, built from the local application data
                    // folder and fixed subfolders; the two must be changed together.
                    db = new SpeakerDatabase(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) +
                    System.IO.Path.DirectorySeparatorChar + "Calderix Audio AG" + System.IO.Path.DirectorySeparatorChar + "Speaker" + System.IO.Path.DirectorySeparatorChar + filename);
                }
                catch (System.Exception ee)
                {
                    // After the message, db stays null and nothing is sent to any device.
                    MessageBox.Show(ee.Message);
                    db = null;
                }

                // The database has to open for either mode, even though a package upload does not
                // read from it.
                if (db != null)
                {
                    foreach (CalderixDevice dev in devices)
                    {
                        // A package upload sends the same data to every device.
                        if (fspakMode)
                        {
                            // Builds the array for the chosen preset number from the loaded
                            // package.
                            dev.WriteSpeakerPreset(speaker.GetArray(presetNr), presetNr);
                        }
                        else
                        {
                            // Each device is looked up by its own device class, so one selection
                            // can resolve to different data per device; devices with no match are
                            // skipped without a message.
                            SpeakerDatabase.CalderixSpeakerData speakerTmp = db.GetSpeaker(dev.Status.GetDeviceClassWithHw(), speaker.Company, speaker.Id, speaker.VersionWord);
                            if (speakerTmp != null)
                            {
                                dev.WriteSpeakerPreset(speakerTmp.GetArray(presetNr), presetNr);
                            }
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("invalid preset number");
            }
        }

        /// <summary>
        /// Removes every handler added in initData, so the preset objects stop holding references
        /// to this form and stop raising into it.
        /// </summary>
        private void SpeakerUpload_FormClosed(object sender, FormClosedEventArgs e)
        {
            foreach (SpeakerPresetName p in cleanUpList)
            {
                p.NewData -= preset_NewData;
            }
        }

        private void buttonDatabase_Click(object sender, System.EventArgs e)
        {
            string filename = "speaker.dat";
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) +
                    System.IO.Path.DirectorySeparatorChar + "Calderix Audio AG" + System.IO.Path.DirectorySeparatorChar + "Speaker" + System.IO.Path.DirectorySeparatorChar + filename;

            // The existence check comes before the dialog, so a missing file only shows the error
            // message.
            if (System.IO.File.Exists(path))
            {
                // One entry per device, in device order; duplicates are possible when devices
                // share a class.
                List<ushort> deviceClasses = new List<ushort>();

                foreach (CalderixDevice dev in devices)
                {
                    deviceClasses.Add(dev.Status.GetDeviceClassWithHw());
                }

                SpeakerDatabaseForm dlg = new SpeakerDatabaseForm(path, deviceClasses, dict);

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Cleared only once a speaker was actually chosen, so a cancelled dialog keeps
                    // the previous source.
                    fspakMode = false;
                    // initSpeakerPreset then updates the label, and it disables Upload if the
                    // dialog returned a null speaker.
                    speaker = dlg.Speaker;
                    initSpeakerPreset();
                }
            }
            else
            {
                MessageBox.Show("speaker database not found", "Error");
            }
        }

        private void buttonClose_Click(object sender, System.EventArgs e)
        {
            // Closing raises FormClosed, which detaches the preset handlers.
            Close();
        }

        private void buttonFile_Click(object sender, System.EventArgs e)
        {
            if (openFileDialogFspak.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The whole package array is wrapped as one CalderixSpeakerData, so the upload
                    // path treats it like a database entry apart from the per-device lookup.
                    SpeakerPackage pkg = new SpeakerPackage(openFileDialogFspak.FileName);
                    // If reading the package throws, speaker and fspakMode keep their previous
                    // values.
                    speaker = new SpeakerDatabase.CalderixSpeakerData(pkg.GetArray());
                    fspakMode = true;
                    initSpeakerPreset();
                }
                catch (System.Exception exc)
                {
                    MessageBox.Show(exc.Message, "Error");
                }
            }
        }

        /// <summary>
        /// The File button starts hidden, so this must be called to offer package uploads.
        /// </summary>
        public void EnableFspakMode()
        {
            // Nothing in this form hides the button again once it is shown.
            buttonFile.Visible = true;
        }

        /// <summary>
        /// The components container owns gridUpdateTimer, so disposing it also stops the ticks.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. gridUpdateTimer is enabled here with the default 100 ms
        /// interval, so redraws are checked about ten times a second while the message loop runs.
        /// The Close button is also the CancelButton, so Escape closes the form too.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            splitContainerMain = new SplitContainer();
            buttonFile = new Button();
            labelInfo3 = new Label();
            labelInfo2 = new Label();
            labelInfo1 = new Label();
            buttonClose = new Button();
            buttonDatabase = new Button();
            buttonUpload = new Button();
            labelSpeaker = new Label();
            gridUpdateTimer = new Timer(components);
            openFileDialogFspak = new OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)splitContainerMain).BeginInit();
            splitContainerMain.Panel1.SuspendLayout();
            splitContainerMain.SuspendLayout();
            SuspendLayout();
            //
            // splitContainerMain
            //
            splitContainerMain.BorderStyle = BorderStyle.Fixed3D;
            splitContainerMain.Dock = DockStyle.Fill;
            splitContainerMain.Location = new Point(0, 0);
            splitContainerMain.Name = "splitContainerMain";
            splitContainerMain.Panel1.Controls.Add(buttonFile);
            splitContainerMain.Panel1.Controls.Add(labelInfo3);
            splitContainerMain.Panel1.Controls.Add(labelInfo2);
            splitContainerMain.Panel1.Controls.Add(labelInfo1);
            splitContainerMain.Panel1.Controls.Add(buttonClose);
            splitContainerMain.Panel1.Controls.Add(buttonDatabase);
            splitContainerMain.Panel1.Controls.Add(buttonUpload);
            splitContainerMain.Panel1.Controls.Add(labelSpeaker);
            splitContainerMain.Size = new Size(854, 486);
            splitContainerMain.SplitterDistance = 161;
            splitContainerMain.TabIndex = 0;
            //
            // buttonFile
            //
            buttonFile.Location = new Point(92, 10);
            buttonFile.Name = "buttonFile";
            buttonFile.Size = new Size(53, 23);
            buttonFile.TabIndex = 7;
            buttonFile.Text = "File";
            buttonFile.UseVisualStyleBackColor = true;
            buttonFile.Visible = false;
            buttonFile.Click += buttonFile_Click;
            //
            // labelInfo3
            //
            labelInfo3.AutoSize = true;
            labelInfo3.Location = new Point(10, 123);
            labelInfo3.Name = "labelInfo3";
            labelInfo3.Size = new Size(123, 13);
            labelInfo3.TabIndex = 6;
            labelInfo3.Text = "and press \"Start upload\"";
            //
            // labelInfo2
            //
            labelInfo2.AutoSize = true;
            labelInfo2.Location = new Point(10, 99);
            labelInfo2.Name = "labelInfo2";
            labelInfo2.Size = new Size(122, 13);
            labelInfo2.TabIndex = 5;
            labelInfo2.Text = "Choose a preset number";
            //
            // labelInfo1
            //
            labelInfo1.AutoSize = true;
            labelInfo1.Location = new Point(10, 49);
            labelInfo1.Name = "labelInfo1";
            labelInfo1.Size = new Size(105, 13);
            labelInfo1.TabIndex = 4;
            labelInfo1.Text = "New speaker preset:";
            //
            // buttonClose
            //
            buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonClose.DialogResult = DialogResult.Cancel;
            buttonClose.Location = new Point(13, 449);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new Size(115, 23);
            buttonClose.TabIndex = 3;
            buttonClose.Text = "Close";
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.Click += buttonClose_Click;
            //
            // buttonDatabase
            //
            buttonDatabase.Location = new Point(10, 10);
            buttonDatabase.Name = "buttonDatabase";
            buttonDatabase.Size = new Size(76, 23);
            buttonDatabase.TabIndex = 2;
            buttonDatabase.Text = "Database";
            buttonDatabase.UseVisualStyleBackColor = true;
            buttonDatabase.Click += buttonDatabase_Click;
            //
            // buttonUpload
            //
            buttonUpload.Location = new Point(13, 157);
            buttonUpload.Name = "buttonUpload";
            buttonUpload.Size = new Size(132, 23);
            buttonUpload.TabIndex = 1;
            buttonUpload.Text = "Start upload";
            buttonUpload.UseVisualStyleBackColor = true;
            buttonUpload.Click += buttonUpload_Click;
            //
            // labelSpeaker
            //
            labelSpeaker.AutoSize = true;
            labelSpeaker.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            labelSpeaker.Location = new Point(10, 74);
            labelSpeaker.Name = "labelSpeaker";
            labelSpeaker.Size = new Size(122, 13);
            labelSpeaker.TabIndex = 0;
            labelSpeaker.Text = "no speaker selected";
            //
            // gridUpdateTimer
            //
            gridUpdateTimer.Enabled = true;
            gridUpdateTimer.Tick += gridUpdateTimer_Tick;
            //
            // openFileDialogFspak
            //
            openFileDialogFspak.Filter = "Calderix Speaker Presets|*.fspak";
            //
            // SpeakerUpload
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonClose;
            ClientSize = new Size(854, 486);
            Controls.Add(splitContainerMain);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SpeakerUpload";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Speaker preset upload";
            FormClosed += SpeakerUpload_FormClosed;
            Load += SpeakerUpload_Load;
            splitContainerMain.Panel1.ResumeLayout(false);
            splitContainerMain.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerMain).EndInit();
            splitContainerMain.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
