/*
 * Shows a dialog with one drop-down of amplifier presets per channel, for channels clamped to 1
 * through 8. The constructor only builds the empty lists and grows the window; the caller must
 * call `UpdateList` to fill them from the shared data and select each channel's current preset,
 * then read choices with `GetPresetNr`. Preset `NewData` events are brought onto the UI thread and
 * refresh the matching items, and closing the form detaches every subscription.
 */
using System;
using Calderix.Communication.Types;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

namespace Calderix.GUI
{
	public class LoadAmplifierWindow : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        /// <summary>
        /// One combo box per channel number, keyed `firstChannel` through `lastChannel`.
        /// </summary>
        private Dictionary<int, ComboBox> lists = new Dictionary<int,ComboBox>();
        /// <summary>
        /// Current preset per channel, filled by `UpdateList` and used to choose selections.
        /// </summary>
        private Dictionary<int, CurrentAmplifierPreset> cpl = new Dictionary<int, CurrentAmplifierPreset>();



        private List<DataType> data;


        private int firstChannel, lastChannel;

		public LoadAmplifierWindow(List<DataType> data, int firstChannel, int lastChannel)
		{
            this.data = data;
            this.firstChannel = firstChannel;
            this.lastChannel = lastChannel;
			InitializeComponent();
            // `AcceptButton` and `CancelButton` are only set inside `InitializeComponent`, so
            // these lines must follow it.
            AcceptButton.DialogResult = DialogResult.OK;
            CancelButton.DialogResult = DialogResult.Cancel;

            // målar ut listrutor
            if (lastChannel > 8)
                lastChannel = 8;
            // For example, 0 to 12 becomes 1 to 8. If the first channel ends above the last, no
            // lists are built.
            if (firstChannel < 1)
                firstChannel = 1;
            this.firstChannel = firstChannel;
            this.lastChannel = lastChannel;
            int offsetY = 0;
            for (int i = firstChannel; i <= lastChannel; i++)
            {
                ComboBox combo = new ComboBox();
                combo.Anchor = (AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | AnchorStyles.Right;
                combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                combo.FormattingEnabled = true;
                // Each channel takes a 40 px band: the label at 4 and the combo at 18. Channel 3
                // in a range starting at 1 has offset 80, so its combo sits at y 98.
                combo.Location = new System.Drawing.Point(12, 18 + offsetY);
                combo.MaxDropDownItems = 16;
                combo.Name = "presetList" + i;
                combo.Size = new System.Drawing.Size(348, 21);
                combo.Parent = this;
                lists.Add(i, combo);

                Label chLabel = new Label();
                chLabel.Location = new System.Drawing.Point(10, 4 + offsetY);
                chLabel.Width = 200;
                chLabel.Text = "Amplifier on channel " + i;
                chLabel.Parent = this;
                offsetY += 40;
                // The bottom-anchored buttons move down as the form and its minimum height grow by
                // 40 per channel.
                this.Height += 40;
                this.MinimumSize = new Size(this.MinimumSize.Width, this.MinimumSize.Height + 40);
            }
		}

        /// <summary>
        /// Returns 0 when the channel has no list or nothing is selected, since the cast or lookup
        /// then throws and is caught.
        /// </summary>
        public int GetPresetNr(int channel)
        {
            try
            {
                return (lists[channel].SelectedItem as AmplifierPreset).Nr;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Each preset with `Nr` above 0 is added once to every channel's list. It gets one
        /// subscription per list, matched by one removal per list on close.
        /// </summary>
        public void UpdateList()
        {
            foreach (DataType d in data)
            {
                if (d is AmplifierPreset && (d as AmplifierPreset).Nr > 0)
                {
                    for (int i = firstChannel; i <= lastChannel; i++)
                    {
                        if (!lists[i].Items.Contains(d))
                        {
                            lists[i].Items.Add(d);
                            d.NewData += new EventHandler(d_NewData);
                        }
                    }
                }
                if (d is CurrentAmplifierPreset)
                    cpl.Add((d as CurrentAmplifierPreset).Channel, d as CurrentAmplifierPreset);
            }
            // A channel with no current-preset record throws on `cpl[i]`; the empty catch leaves
            // that list unselected.
            for (int i = firstChannel; i <= lastChannel; i++)
            {
                foreach (AmplifierPreset ap in lists[i].Items)
                {
                    try
                    {
                        if (ap.Nr == cpl[i].Nr)
                            lists[i].SelectedItem = ap;
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// When called off the UI thread, the method reposts itself through `BeginInvoke`, and any
        /// failure to post is ignored. On the UI thread, the changed preset is removed and
        /// re-inserted at the same index so each list shows its new text, and it is reselected if
        /// it is that channel's current preset.
        /// </summary>
        void d_NewData(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                NewDataDelegate newData = new NewDataDelegate(d_NewData);
                try
                {
                    this.BeginInvoke(newData, new object[] { sender, e });
                }
                catch { }
            }
            else
            {
                for (int i = firstChannel; i <= lastChannel; i++)
                {
                    lists[i].BeginUpdate();
                    int index = lists[i].Items.IndexOf(sender);
                    if (index > -1)
                    {
                        lists[i].Items.Remove(sender);
                        lists[i].Items.Insert(index, sender);
                    }
                    if (cpl.ContainsKey(i) && cpl[i] != null && (sender as AmplifierPreset).Nr == cpl[i].Nr)
                        lists[i].SelectedItem = sender;
                    lists[i].EndUpdate();
                }
            }
        }

        private delegate void NewDataDelegate(object sender, EventArgs e);

        /// <summary>
        /// The cast to `DataType` holds because only `DataType` items are ever added to these
        /// lists.
        /// </summary>
        private void LoadAmplifierWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            for (int i = firstChannel; i <= lastChannel; i++)
            {
                foreach (object o in lists[i].Items)
                {
                    DataType data = o as DataType;
                    data.NewData -= new EventHandler(d_NewData);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(285, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(204, 10);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // LoadAmplifierWindow
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(372, 43);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(240, 70);
            this.Name = "LoadAmplifierWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Load amplifier";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LoadAmplifierWindow_FormClosed);
            this.ResumeLayout(false);
        }

    }
}
