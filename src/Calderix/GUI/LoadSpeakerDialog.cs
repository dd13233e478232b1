/*
 * A small modal dialog that lets the user choose between selecting from a list and selecting from
 * a database, and reports the choice through Result. Result is 1 for the list button, 2 for the
 * database button, and stays 0 if the dialog is closed any other way. The caller reads Result
 * after the dialog closes. All visible texts come from the Dict passed in.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Calderix.GUI
{
    public class LoadSpeakerDialog : Form
    {
        /// <summary>
        /// Holds 1 or 2 when a choice button was clicked. The close button has no click handler, so
        /// Escape, Close or the title bar leave it at 0.
        /// </summary>
        private int result;
        private Dict dict;

        private IContainer components = null;
        private Button btnOpen;
        private Button buttonDatabase;
        private Button btnClose;
        private Label labelInfo;

        public LoadSpeakerDialog(Dict dict, int count)
        {
            this.dict = dict;
            this.InitializeComponent();

            // A count of exactly 1 gets its own message. Any other count, including 0, is
            // formatted into the second message.
            if (count == 1)
            {
                this.labelInfo.Text = this.dict.Get(Dict.Entry.MSG_LOAD_SPEAKER_DIALOG_INFO1);
            }
            else
            {
                this.labelInfo.Text = string.Format(this.dict.Get(Dict.Entry.MSG_LOAD_SPEAKER_DIALOG_INFO2), count);
            }
        }

        public int Result { get { return this.result; } }

        /// <summary>
        /// Runs on Load and overwrites the designer placeholder texts with the dictionary strings.
        /// </summary>
        private void LoadSpeakerDialog_Load(object sender, EventArgs e)
        {
            this.Text = this.dict.Get(Dict.Entry.DIDCTIONARY_daten_aus_datei_laden);
            this.btnClose.Text = this.dict.Get(Dict.Entry.DIDCTIONARY_schliessen);
            this.btnOpen.Text = this.dict.Get(Dict.Entry.DIDCTIONARY_oeffnen);
            this.buttonDatabase.Text = this.dict.Get(Dict.Entry.DIDCTIONARY_speakerdatenbank);
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            // Both choice buttons also have DialogResult.OK, so ShowDialog returns OK for either
            // one. Only Result tells them apart.
            this.result = 1;
            this.Close();
        }

        private void buttonDatabase_Click(object sender, EventArgs e)
        {
            this.result = 2;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnOpen = new Button();
            this.buttonDatabase = new Button();
            this.btnClose = new Button();
            this.labelInfo = new Label();
            this.SuspendLayout();
            // 
            // btnOpen
            // 
            this.btnOpen.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnOpen.DialogResult = DialogResult.OK;
            this.btnOpen.Location = new Point(12, 63);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new Size(150, 23);
            this.btnOpen.TabIndex = 5;
            this.btnOpen.Text = "Select from list";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new EventHandler(this.btnOpen_Click);
            // 
            // buttonDatabase
            // 
            this.buttonDatabase.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonDatabase.DialogResult = DialogResult.OK;
            this.buttonDatabase.Location = new Point(168, 63);
            this.buttonDatabase.Name = "buttonDatabase";
            this.buttonDatabase.Size = new Size(150, 23);
            this.buttonDatabase.TabIndex = 6;
            this.buttonDatabase.Text = "Select from database";
            this.buttonDatabase.UseVisualStyleBackColor = true;
            this.buttonDatabase.Click += new EventHandler(this.buttonDatabase_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(371, 63);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelInfo.Location = new Point(12, 25);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new Size(56, 13);
            this.labelInfo.TabIndex = 7;
            this.labelInfo.Text = "labelInfo";
            // 
            // LoadSpeakerDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(458, 98);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.buttonDatabase);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadSpeakerDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "LoadSpeakerDialog";
            this.Load += new EventHandler(this.LoadSpeakerDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
