namespace Calderix.GUI
{
    partial class AddGroupDialog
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

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnAbort = new System.Windows.Forms.Button();
            this.editMuteGroupName = new System.Windows.Forms.TextBox();
            this.exclusiveGroupBox = new System.Windows.Forms.ComboBox();
            this.tabControlTreeView = new System.Windows.Forms.TabControl();
            this.tabPageDeviceTree = new System.Windows.Forms.TabPage();
            this.tabPageChannelGroupTree = new System.Windows.Forms.TabPage();
            this.tabControlTreeView.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(623, 546);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnAbort
            // 
            this.btnAbort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAbort.Location = new System.Drawing.Point(704, 546);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(75, 23);
            this.btnAbort.TabIndex = 1;
            this.btnAbort.Text = "Cancel";
            this.btnAbort.UseVisualStyleBackColor = true;
            // 
            // editMuteGroupName
            // 
            this.editMuteGroupName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.editMuteGroupName.Location = new System.Drawing.Point(16, 548);
            this.editMuteGroupName.Name = "editMuteGroupName";
            this.editMuteGroupName.Size = new System.Drawing.Size(136, 20);
            this.editMuteGroupName.TabIndex = 2;
            this.editMuteGroupName.Text = "no name";
            // 
            // exclusiveGroupBox
            // 
            this.exclusiveGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.exclusiveGroupBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.exclusiveGroupBox.FormattingEnabled = true;
            this.exclusiveGroupBox.Location = new System.Drawing.Point(158, 548);
            this.exclusiveGroupBox.Name = "exclusiveGroupBox";
            this.exclusiveGroupBox.Size = new System.Drawing.Size(147, 21);
            this.exclusiveGroupBox.TabIndex = 5;
            // 
            // tabControlTreeView
            // 
            this.tabControlTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlTreeView.Controls.Add(this.tabPageDeviceTree);
            this.tabControlTreeView.Controls.Add(this.tabPageChannelGroupTree);
            this.tabControlTreeView.Location = new System.Drawing.Point(12, 12);
            this.tabControlTreeView.Name = "tabControlTreeView";
            this.tabControlTreeView.SelectedIndex = 0;
            this.tabControlTreeView.Size = new System.Drawing.Size(771, 525);
            this.tabControlTreeView.TabIndex = 7;
            this.tabControlTreeView.SelectedIndexChanged += new System.EventHandler(this.tabControlTreeView_SelectedIndexChanged);
            // 
            // tabPageDeviceTree
            // 
            this.tabPageDeviceTree.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceTree.Name = "tabPageDeviceTree";
            this.tabPageDeviceTree.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceTree.Size = new System.Drawing.Size(763, 499);
            this.tabPageDeviceTree.TabIndex = 0;
            this.tabPageDeviceTree.Text = "Devices";
            this.tabPageDeviceTree.UseVisualStyleBackColor = true;
            // 
            // tabPageChannelGroupTree
            // 
            this.tabPageChannelGroupTree.Location = new System.Drawing.Point(4, 22);
            this.tabPageChannelGroupTree.Name = "tabPageChannelGroupTree";
            this.tabPageChannelGroupTree.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageChannelGroupTree.Size = new System.Drawing.Size(464, 287);
            this.tabPageChannelGroupTree.TabIndex = 1;
            this.tabPageChannelGroupTree.Text = "Channel groups";
            this.tabPageChannelGroupTree.UseVisualStyleBackColor = true;
            // 
            // AddGroupDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnAbort;
            this.ClientSize = new System.Drawing.Size(795, 578);
            this.Controls.Add(this.tabControlTreeView);
            this.Controls.Add(this.exclusiveGroupBox);
            this.Controls.Add(this.editMuteGroupName);
            this.Controls.Add(this.btnAbort);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(504, 395);
            this.Name = "AddGroupDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add new group";
            this.tabControlTreeView.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnAbort;
        private System.Windows.Forms.TextBox editMuteGroupName;
        private System.Windows.Forms.ComboBox exclusiveGroupBox;
        private System.Windows.Forms.TabControl tabControlTreeView;
        private System.Windows.Forms.TabPage tabPageDeviceTree;
        private System.Windows.Forms.TabPage tabPageChannelGroupTree;
    }
}
