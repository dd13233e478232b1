namespace Calderix.Remote
{
    partial class ChannelSelector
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.checkedListChannels = new System.Windows.Forms.CheckedListBox();
            this.labelChannelValue = new System.Windows.Forms.Label();
            this.numericChannelValue = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numericChannelValue)).BeginInit();
            this.SuspendLayout();
            // 
            // checkedListChannels
            // 
            this.checkedListChannels.CheckOnClick = true;
            this.checkedListChannels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListChannels.FormattingEnabled = true;
            this.checkedListChannels.IntegralHeight = false;
            this.checkedListChannels.Location = new System.Drawing.Point(0, 0);
            this.checkedListChannels.Name = "checkedListChannels";
            this.checkedListChannels.Size = new System.Drawing.Size(120, 130);
            this.checkedListChannels.TabIndex = 0;
            // 
            // labelChannelValue
            // 
            this.labelChannelValue.AutoSize = true;
            this.labelChannelValue.Location = new System.Drawing.Point(0, 4);
            this.labelChannelValue.Name = "labelChannelValue";
            this.labelChannelValue.Size = new System.Drawing.Size(73, 13);
            this.labelChannelValue.TabIndex = 1;
            this.labelChannelValue.Text = "Channel value";
            this.labelChannelValue.Visible = false;
            // 
            // numericChannelValue
            // 
            this.numericChannelValue.Location = new System.Drawing.Point(0, 22);
            this.numericChannelValue.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numericChannelValue.Name = "numericChannelValue";
            this.numericChannelValue.Size = new System.Drawing.Size(70, 20);
            this.numericChannelValue.TabIndex = 2;
            this.numericChannelValue.Visible = false;
            // 
            // ChannelSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.numericChannelValue);
            this.Controls.Add(this.labelChannelValue);
            this.Controls.Add(this.checkedListChannels);
            this.Name = "ChannelSelector";
            this.Size = new System.Drawing.Size(120, 130);
            ((System.ComponentModel.ISupportInitialize)(this.numericChannelValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckedListBox checkedListChannels;
        private System.Windows.Forms.Label labelChannelValue;
        private System.Windows.Forms.NumericUpDown numericChannelValue;
    }
}
