namespace Calderix.AmplifierSetup
{
    partial class AmplifierSetup
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.measurementTimer = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxProgress = new System.Windows.Forms.GroupBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.checkBoxEnable = new System.Windows.Forms.CheckBox();
            this.progressMeasurment = new System.Windows.Forms.ProgressBar();
            this.channelGroup = new System.Windows.Forms.GroupBox();
            this.channel6 = new System.Windows.Forms.RadioButton();
            this.channel5 = new System.Windows.Forms.RadioButton();
            this.channel4 = new System.Windows.Forms.RadioButton();
            this.channel3 = new System.Windows.Forms.RadioButton();
            this.channel2 = new System.Windows.Forms.RadioButton();
            this.channel1 = new System.Windows.Forms.RadioButton();
            this.groupBoxWarning = new System.Windows.Forms.GroupBox();
            this.warningTextBox = new System.Windows.Forms.RichTextBox();
            this.tableLayoutPanel.SuspendLayout();
            this.groupBoxProgress.SuspendLayout();
            this.channelGroup.SuspendLayout();
            this.groupBoxWarning.SuspendLayout();
            this.SuspendLayout();
            // 
            // measurementTimer
            // 
            this.measurementTimer.Interval = 270;
            this.measurementTimer.Tick += new System.EventHandler(this.measurementTimer_Tick);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.Controls.Add(this.groupBoxProgress, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.channelGroup, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.groupBoxWarning, 0, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(500, 178);
            this.tableLayoutPanel.TabIndex = 39;
            // 
            // groupBoxProgress
            // 
            this.groupBoxProgress.Controls.Add(this.btnStart);
            this.groupBoxProgress.Controls.Add(this.checkBoxEnable);
            this.groupBoxProgress.Controls.Add(this.progressMeasurment);
            this.groupBoxProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxProgress.Location = new System.Drawing.Point(253, 92);
            this.groupBoxProgress.Name = "groupBoxProgress";
            this.groupBoxProgress.Size = new System.Drawing.Size(244, 83);
            this.groupBoxProgress.TabIndex = 41;
            this.groupBoxProgress.TabStop = false;
            this.groupBoxProgress.Text = "Progress";
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStart.Enabled = false;
            this.btnStart.Location = new System.Drawing.Point(163, 54);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 28;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // checkBoxEnable
            // 
            this.checkBoxEnable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxEnable.AutoSize = true;
            this.checkBoxEnable.Enabled = false;
            this.checkBoxEnable.Location = new System.Drawing.Point(6, 58);
            this.checkBoxEnable.Name = "checkBoxEnable";
            this.checkBoxEnable.Size = new System.Drawing.Size(125, 17);
            this.checkBoxEnable.TabIndex = 27;
            this.checkBoxEnable.Text = "Enable measurement";
            this.checkBoxEnable.UseVisualStyleBackColor = true;
            this.checkBoxEnable.CheckedChanged += new System.EventHandler(this.checkBoxEnable_CheckedChanged);
            // 
            // progressMeasurment
            // 
            this.progressMeasurment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressMeasurment.Location = new System.Drawing.Point(6, 19);
            this.progressMeasurment.Name = "progressMeasurment";
            this.progressMeasurment.Size = new System.Drawing.Size(232, 23);
            this.progressMeasurment.TabIndex = 24;
            // 
            // channelGroup
            // 
            this.channelGroup.Controls.Add(this.channel6);
            this.channelGroup.Controls.Add(this.channel5);
            this.channelGroup.Controls.Add(this.channel4);
            this.channelGroup.Controls.Add(this.channel3);
            this.channelGroup.Controls.Add(this.channel2);
            this.channelGroup.Controls.Add(this.channel1);
            this.channelGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelGroup.Location = new System.Drawing.Point(3, 92);
            this.channelGroup.Name = "channelGroup";
            this.channelGroup.Size = new System.Drawing.Size(244, 83);
            this.channelGroup.TabIndex = 40;
            this.channelGroup.TabStop = false;
            this.channelGroup.Text = "Measurement channel";
            // 
            // channel6
            // 
            this.channel6.AutoSize = true;
            this.channel6.Location = new System.Drawing.Point(85, 65);
            this.channel6.Name = "channel6";
            this.channel6.Size = new System.Drawing.Size(73, 17);
            this.channel6.TabIndex = 38;
            this.channel6.TabStop = true;
            this.channel6.Text = "Channel 6";
            this.channel6.UseVisualStyleBackColor = true;
            this.channel6.CheckedChanged += new System.EventHandler(this.channel_CheckedChanged);
            // 
            // channel5
            // 
            this.channel5.AutoSize = true;
            this.channel5.Location = new System.Drawing.Point(6, 65);
            this.channel5.Name = "channel5";
            this.channel5.Size = new System.Drawing.Size(73, 17);
            this.channel5.TabIndex = 37;
            this.channel5.TabStop = true;
            this.channel5.Text = "Channel 5";
            this.channel5.UseVisualStyleBackColor = true;
            this.channel5.CheckedChanged += new System.EventHandler(this.channel_CheckedChanged);
            // 
            // channel4
            // 
            this.channel4.AutoSize = true;
            this.channel4.Location = new System.Drawing.Point(85, 42);
            this.channel4.Name = "channel4";
            this.channel4.Size = new System.Drawing.Size(73, 17);
            this.channel4.TabIndex = 36;
            this.channel4.TabStop = true;
            this.channel4.Text = "Channel 4";
            this.channel4.UseVisualStyleBackColor = true;
            this.channel4.CheckedChanged += new System.EventHandler(this.channel_CheckedChanged);
            // 
            // channel3
            // 
            this.channel3.AutoSize = true;
            this.channel3.Location = new System.Drawing.Point(6, 42);
            this.channel3.Name = "channel3";
            this.channel3.Size = new System.Drawing.Size(73, 17);
            this.channel3.TabIndex = 35;
            this.channel3.TabStop = true;
            this.channel3.Text = "Channel 3";
            this.channel3.UseVisualStyleBackColor = true;
            this.channel3.CheckedChanged += new System.EventHandler(this.channel_CheckedChanged);
            // 
            // channel2
            // 
            this.channel2.AutoSize = true;
            this.channel2.Location = new System.Drawing.Point(85, 19);
            this.channel2.Name = "channel2";
            this.channel2.Size = new System.Drawing.Size(73, 17);
            this.channel2.TabIndex = 34;
            this.channel2.TabStop = true;
            this.channel2.Text = "Channel 2";
            this.channel2.UseVisualStyleBackColor = true;
            this.channel2.CheckedChanged += new System.EventHandler(this.channel_CheckedChanged);
            // 
            // channel1
            // 
            this.channel1.AutoSize = true;
            this.channel1.Location = new System.Drawing.Point(6, 19);
            this.channel1.Name = "channel1";
            this.channel1.Size = new System.Drawing.Size(73, 17);
            this.channel1.TabIndex = 33;
            this.channel1.TabStop = true;
            this.channel1.Text = "Channel 1";
            this.channel1.UseVisualStyleBackColor = true;
            this.channel1.CheckedChanged += new System.EventHandler(this.channel_CheckedChanged);
            // 
            // groupBoxWarning
            // 
            this.tableLayoutPanel.SetColumnSpan(this.groupBoxWarning, 2);
            this.groupBoxWarning.Controls.Add(this.warningTextBox);
            this.groupBoxWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxWarning.Location = new System.Drawing.Point(3, 3);
            this.groupBoxWarning.Name = "groupBoxWarning";
            this.groupBoxWarning.Size = new System.Drawing.Size(494, 83);
            this.groupBoxWarning.TabIndex = 39;
            this.groupBoxWarning.TabStop = false;
            this.groupBoxWarning.Text = "Amplifier measurement";
            // 
            // warningTextBox
            // 
            this.warningTextBox.BackColor = System.Drawing.Color.Black;
            this.warningTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.warningTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.warningTextBox.ForeColor = System.Drawing.Color.Red;
            this.warningTextBox.Location = new System.Drawing.Point(3, 16);
            this.warningTextBox.Name = "warningTextBox";
            this.warningTextBox.ReadOnly = true;
            this.warningTextBox.Size = new System.Drawing.Size(488, 64);
            this.warningTextBox.TabIndex = 0;
            this.warningTextBox.TabStop = false;
            this.warningTextBox.Text = "Warning !\nDisconnect all speakers from your amplifiers before continue !\nMeasureme" +
    "nt signals can cause damage to your ears and speakers !";
            // 
            // AmplifierSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.MinimumSize = new System.Drawing.Size(500, 178);
            this.Name = "AmpSetup";
            this.Size = new System.Drawing.Size(500, 178);
            this.tableLayoutPanel.ResumeLayout(false);
            this.groupBoxProgress.ResumeLayout(false);
            this.groupBoxProgress.PerformLayout();
            this.channelGroup.ResumeLayout(false);
            this.channelGroup.PerformLayout();
            this.groupBoxWarning.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Timer measurementTimer;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.GroupBox groupBoxProgress;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.CheckBox checkBoxEnable;
        private System.Windows.Forms.ProgressBar progressMeasurment;
        private System.Windows.Forms.GroupBox channelGroup;
        private System.Windows.Forms.RadioButton channel6;
        private System.Windows.Forms.RadioButton channel5;
        private System.Windows.Forms.RadioButton channel4;
        private System.Windows.Forms.RadioButton channel3;
        private System.Windows.Forms.RadioButton channel2;
        private System.Windows.Forms.RadioButton channel1;
        private System.Windows.Forms.GroupBox groupBoxWarning;
        private System.Windows.Forms.RichTextBox warningTextBox;
    }
}
