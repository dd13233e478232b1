namespace Calderix.SpeakerArray
{
    partial class SpeakerDistance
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
            this.pictureBoxDistance = new System.Windows.Forms.PictureBox();
            this.labelDistance = new System.Windows.Forms.Label();
            this.numericDistance = new System.Windows.Forms.NumericUpDown();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericDistance)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxDistance
            // 
            this.pictureBoxDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxDistance.Location = new System.Drawing.Point(12, 12);
            this.pictureBoxDistance.Name = "pictureBoxDistance";
            this.pictureBoxDistance.Size = new System.Drawing.Size(260, 160);
            this.pictureBoxDistance.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxDistance.TabIndex = 0;
            this.pictureBoxDistance.TabStop = false;
            // 
            // labelDistance
            // 
            this.labelDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelDistance.AutoSize = true;
            this.labelDistance.Location = new System.Drawing.Point(12, 186);
            this.labelDistance.Name = "labelDistance";
            this.labelDistance.Size = new System.Drawing.Size(66, 13);
            this.labelDistance.TabIndex = 1;
            this.labelDistance.Text = "Distance [m]";
            // 
            // numericDistance
            // 
            this.numericDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.numericDistance.DecimalPlaces = 2;
            this.numericDistance.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericDistance.Location = new System.Drawing.Point(100, 184);
            this.numericDistance.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericDistance.Name = "numericDistance";
            this.numericDistance.Size = new System.Drawing.Size(70, 20);
            this.numericDistance.TabIndex = 2;
            this.numericDistance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericDistance.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(116, 218);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 3;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(197, 218);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // SpeakerDistance
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(284, 253);
            this.Controls.Add(this.pictureBoxDistance);
            this.Controls.Add(this.labelDistance);
            this.Controls.Add(this.numericDistance);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpeakerDistance";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Distance";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericDistance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBoxDistance;
        private System.Windows.Forms.Label labelDistance;
        private System.Windows.Forms.NumericUpDown numericDistance;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
    }
}
