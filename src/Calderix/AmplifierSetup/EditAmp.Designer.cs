namespace Calderix.AmplifierSetup
{
    partial class EditAmp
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
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelPwrPeak = new System.Windows.Forms.Label();
            this.numericPwrPeak = new System.Windows.Forms.NumericUpDown();
            this.labelGain = new System.Windows.Forms.Label();
            this.numericGain = new System.Windows.Forms.NumericUpDown();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericPwrPeak)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericGain)).BeginInit();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(12, 14);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(24, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(110, 12);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(138, 20);
            this.textBoxName.TabIndex = 1;
            this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
            // 
            // labelPwrPeak
            // 
            this.labelPwrPeak.AutoSize = true;
            this.labelPwrPeak.Location = new System.Drawing.Point(12, 42);
            this.labelPwrPeak.Name = "labelPwrPeak";
            this.labelPwrPeak.Size = new System.Drawing.Size(66, 13);
            this.labelPwrPeak.TabIndex = 2;
            this.labelPwrPeak.Text = "PwrPeak [W]";
            // 
            // numericPwrPeak
            // 
            this.numericPwrPeak.Location = new System.Drawing.Point(110, 40);
            this.numericPwrPeak.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this.numericPwrPeak.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericPwrPeak.Name = "numericPwrPeak";
            this.numericPwrPeak.Size = new System.Drawing.Size(70, 20);
            this.numericPwrPeak.TabIndex = 3;
            // 
            // labelGain
            // 
            this.labelGain.AutoSize = true;
            this.labelGain.Location = new System.Drawing.Point(12, 70);
            this.labelGain.Name = "labelGain";
            this.labelGain.Size = new System.Drawing.Size(54, 13);
            this.labelGain.TabIndex = 4;
            this.labelGain.Text = "Gain [dB]";
            // 
            // numericGain
            // 
            this.numericGain.DecimalPlaces = 1;
            this.numericGain.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericGain.Location = new System.Drawing.Point(110, 68);
            this.numericGain.Maximum = new decimal(new int[] { 999, 0, 0, 65536 });
            this.numericGain.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericGain.Name = "numericGain";
            this.numericGain.Size = new System.Drawing.Size(70, 20);
            this.numericGain.TabIndex = 5;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(92, 90);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 6;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(173, 90);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // EditAmp
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(260, 125);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.numericGain);
            this.Controls.Add(this.labelGain);
            this.Controls.Add(this.numericPwrPeak);
            this.Controls.Add(this.labelPwrPeak);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditAmp";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit amplifier";
            ((System.ComponentModel.ISupportInitialize)(this.numericPwrPeak)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericGain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelPwrPeak;
        private System.Windows.Forms.NumericUpDown numericPwrPeak;
        private System.Windows.Forms.Label labelGain;
        private System.Windows.Forms.NumericUpDown numericGain;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
    }
}
