namespace CalveZa
{
    partial class CheckForUpdatesDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.buttonClose = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelSpeakerDatabase = new System.Windows.Forms.Label();
            this.labelFirmware = new System.Windows.Forms.Label();
            this.labelCalveZa = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(442, 106);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.progressBar.Location = new System.Drawing.Point(12, 106);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(246, 23);
            this.progressBar.TabIndex = 1;
            // 
            // labelSpeakerDatabase
            // 
            this.labelSpeakerDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelSpeakerDatabase.AutoSize = true;
            this.labelSpeakerDatabase.Location = new System.Drawing.Point(12, 51);
            this.labelSpeakerDatabase.Name = "labelSpeakerDatabase";
            this.labelSpeakerDatabase.Size = new System.Drawing.Size(10, 13);
            this.labelSpeakerDatabase.TabIndex = 2;
            this.labelSpeakerDatabase.Text = "-";
            // 
            // labelFirmware
            // 
            this.labelFirmware.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelFirmware.AutoSize = true;
            this.labelFirmware.Location = new System.Drawing.Point(12, 77);
            this.labelFirmware.Name = "labelFirmware";
            this.labelFirmware.Size = new System.Drawing.Size(10, 13);
            this.labelFirmware.TabIndex = 3;
            this.labelFirmware.Text = "-";
            // 
            // labelCalveZa
            // 
            this.labelCalveZa.AutoSize = true;
            this.labelCalveZa.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.labelCalveZa.Location = new System.Drawing.Point(12, 14);
            this.labelCalveZa.Name = "labelCalveZa";
            this.labelCalveZa.Size = new System.Drawing.Size(49, 13);
            this.labelCalveZa.TabIndex = 5;
            this.labelCalveZa.TabStop = true;
            this.labelCalveZa.Text = "linkLabel";
            this.labelCalveZa.Visible = false;
            this.labelCalveZa.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelCalveZa_LinkClicked);
            // 
            // CheckForUpdatesDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(529, 141);
            this.Controls.Add(this.labelCalveZa);
            this.Controls.Add(this.labelFirmware);
            this.Controls.Add(this.labelSpeakerDatabase);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.buttonClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 170);
            this.Name = "CheckForUpdatesDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Update firmware and speaker database";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CheckForUpdatesDialog_FormClosed);
            this.Load += new System.EventHandler(this.CheckForUpdatesDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelSpeakerDatabase;
        private System.Windows.Forms.Label labelFirmware;
        private System.Windows.Forms.LinkLabel labelCalveZa;
    }
}
