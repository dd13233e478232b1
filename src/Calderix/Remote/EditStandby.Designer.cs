namespace Calderix.Remote
{
    partial class EditStandby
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
            this.labelDevice = new System.Windows.Forms.Label();
            this.numericDevice = new System.Windows.Forms.NumericUpDown();
            this.radioPowerOn = new System.Windows.Forms.RadioButton();
            this.radioPowerOff = new System.Windows.Forms.RadioButton();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericDevice)).BeginInit();
            this.SuspendLayout();
            // 
            // labelDevice
            // 
            this.labelDevice.AutoSize = true;
            this.labelDevice.Location = new System.Drawing.Point(12, 14);
            this.labelDevice.Name = "labelDevice";
            this.labelDevice.Size = new System.Drawing.Size(54, 13);
            this.labelDevice.TabIndex = 0;
            this.labelDevice.Text = "Device ID";
            // 
            // numericDevice
            // 
            this.numericDevice.Location = new System.Drawing.Point(110, 12);
            this.numericDevice.Maximum = new decimal(new int[] { 254, 0, 0, 0 });
            this.numericDevice.Name = "numericDevice";
            this.numericDevice.Size = new System.Drawing.Size(70, 20);
            this.numericDevice.TabIndex = 1;
            // 
            // radioPowerOn
            // 
            this.radioPowerOn.AutoSize = true;
            this.radioPowerOn.Location = new System.Drawing.Point(110, 40);
            this.radioPowerOn.Name = "radioPowerOn";
            this.radioPowerOn.Size = new System.Drawing.Size(70, 17);
            this.radioPowerOn.TabIndex = 2;
            this.radioPowerOn.Text = "Power on";
            this.radioPowerOn.UseVisualStyleBackColor = true;
            // 
            // radioPowerOff
            // 
            this.radioPowerOff.AutoSize = true;
            this.radioPowerOff.Location = new System.Drawing.Point(110, 63);
            this.radioPowerOff.Name = "radioPowerOff";
            this.radioPowerOff.Size = new System.Drawing.Size(117, 17);
            this.radioPowerOff.TabIndex = 3;
            this.radioPowerOff.Text = "Standby (power off)";
            this.radioPowerOff.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(92, 95);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 4;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(173, 95);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // EditStandby
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(260, 130);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.radioPowerOff);
            this.Controls.Add(this.radioPowerOn);
            this.Controls.Add(this.numericDevice);
            this.Controls.Add(this.labelDevice);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditStandby";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Standby";
            ((System.ComponentModel.ISupportInitialize)(this.numericDevice)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelDevice;
        private System.Windows.Forms.NumericUpDown numericDevice;
        private System.Windows.Forms.RadioButton radioPowerOn;
        private System.Windows.Forms.RadioButton radioPowerOff;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
    }
}
