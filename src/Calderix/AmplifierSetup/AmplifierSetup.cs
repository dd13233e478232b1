using System;
using System.Windows.Forms;

using Calderix.Communication;
using Calderix.Communication.Types;

namespace Calderix.AmplifierSetup
{
    /// <summary>
    /// Amplifier setup is a user control to set up a measurement. It
    /// only calls a measurement event. The caller have to specify what
    /// actions are connected with that event.
    /// </summary>
    public partial class AmplifierSetup : UserControl

    {
        // selected channel
        private int channel;


        /// <summary>
        /// Constructor, initializes the dialog.
        /// </summary>
        public AmplifierSetup()
        {
            this.InitializeComponent();
        }

        
        /// <summary>
        /// Is called whe the measurement have to start.
        /// </summary>
        public event EventHandler StartMeasurement;

        /// <summary>
        /// Is called when the measurement have to stop.
        /// </summary>
        public event EventHandler MeasurementEnd;

        /// <summary>
        /// Initializes the grid with some standard values
        /// </summary>
        /// <param name="grid">the grid to initialize</param>
        private void initGrid(DataGridView grid)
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
            grid.AllowUserToOrderColumns = true;
            grid.RowHeadersVisible = false;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToResizeColumns = true;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Returns wich channel to measure
        /// </summary>
        public int Channel
        {
            get { return channel; }
        }

        /// <summary>
        /// Handles the channel setting, this functions sets up the
        /// selected channel.
        /// </summary>
        /// <param name="sender">the emmitter</param>
        /// <param name="e">  not needed</param>
        private void channel_CheckedChanged(object sender, EventArgs e)
        {
            // Each channel maps to one bit, channel n to 2^(n-1), so channel 3 gives 4 and channel
            // 6 gives 32. The handler also fires for the button being unchecked. The buttons share
            // one group box, so at most one is checked and that one wins. With none checked,
            // channel keeps its previous value.
            if (channel1.Checked == true)
                channel = 1;
            if (channel2.Checked == true)
                channel = 2;
            if (channel3.Checked == true)
                channel = 4;
            if (channel4.Checked == true)
                channel = 8;
            if (channel5.Checked == true)
                channel = 16;
            if (channel6.Checked == true)
                channel = 32;
            // The safety box becomes usable only once a channel has been picked.
            checkBoxEnable.Enabled = true;
        }

        /// <summary>
        /// Initializes the user control for measurement
        /// </summary>
        public void Init()
        {
            // 0 means that no channel is selected.
            channel = 0;
            channel1.Checked = false;
            channel2.Checked = false;
            channel3.Checked = false;
            channel4.Checked = false;
            channel5.Checked = false;
            channel6.Checked = false;
            checkBoxEnable.Checked = false;
            // This must come after the radio buttons are cleared. Unchecking one fires
            // channel_CheckedChanged, which enables the safety box again.
            checkBoxEnable.Enabled = false;
            btnStart.Enabled = false;
            progressMeasurment.Value = 0;
        }

        /// <summary>
        /// Handles the enabling of the twisted safty for the measurement
        /// </summary>
        /// <param name="sender">the emmitter</param>
        /// <param name="e">  not needed</param>
        private void checkBoxEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxEnable.Checked)
                btnStart.Enabled = true;
            else
                btnStart.Enabled = false;

        }

        /// <summary>
        /// Handles the start button
        /// </summary>
        /// <param name="sender">the emmitter</param>
        /// <param name="e">  not needed</param>
        private void btnStart_Click(object sender, EventArgs e)
        {
            progressMeasurment.Value = 0;
            // The control never starts the timer itself. The host has to call MeasurementStarted
            // after handling this event.
            if (StartMeasurement != null)
                StartMeasurement(this, new EventArgs());
        }

        /// <summary>
        /// Enables/Disables the elements of this user control in an measurement
        /// environment.
        /// </summary>
        /// <param name="enabled"></param>
        private void enableElements(bool enabled)
        {
            // The start button is disabled in both cases. It only comes back through the safety
            // box handler, when the box is ticked again.
            btnStart.Enabled = false;
            channel1.Enabled = enabled;
            channel2.Enabled = enabled;
            channel3.Enabled = enabled;
            channel4.Enabled = enabled;
            channel5.Enabled = enabled;
            channel6.Enabled = enabled;
            checkBoxEnable.Enabled = enabled;
        }


        /// <summary>
        /// Starts the measurement
        /// </summary>
        public void MeasurementStarted()
        {
            enableElements(false);
            // Value must be below Maximum here, or a tick would step past it. btnStart_Click
            // resets it to 0.
            measurementTimer.Start();
        }


        /// <summary>
        /// Restores the normal state of the user control
        /// </summary>
        public void Enable()
        {
            enableElements(true);
            progressMeasurment.Value = 0;
        }


        /// <summary>
        /// Advances the progress bar; the measurement ends when the
        /// progress bar reaches its maximum.
        /// </summary>
        /// <param name="sender">the emmitter</param>
        /// <param name="e">  not needed</param>
        private void measurementTimer_Tick(object sender, EventArgs e)
        {
            // With the default Maximum of 100 and the 270 ms interval, a run lasts about 27 s.
            progressMeasurment.Value += 1;
            if (progressMeasurment.Value == progressMeasurment.Maximum)
            {
                measurementTimer.Stop();
                // Unticking fires checkBoxEnable_CheckedChanged, which disables the start button,
                // so a new run needs the box ticked again. The other controls stay disabled until
                // the host calls Enable.
                checkBoxEnable.Checked = false;
                if (MeasurementEnd != null)
                    MeasurementEnd(this, new EventArgs());
            }
        }
    }
}
