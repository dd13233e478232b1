/*
 * Lets the user assign an action to the close and open contacts of two switches and accepts the
 * choice only when it passes a set of consistency rules. The constructor fills four drop-down
 * lists with the same catalogue of tags (Disabled, two Standby entries, Preset 1 to 100), each
 * stamped with its switch number. It then preselects the entry matching the caller's command and
 * value pair. Every selection change re-runs one validator that walks all four lists and enables
 * OK only for a legal combination. The caller reads the result through the four properties after
 * the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalveZa.AdvancedSettings
{
	public class SwitchConfigurationDialog : Form
    {
		private System.ComponentModel.IContainer        components = null;
        private System.Windows.Forms.SplitContainer     split;
        private System.Windows.Forms.Button             buttonOk;
        private System.Windows.Forms.Button             buttonCancel;
        private System.Windows.Forms.Button             buttonReset;
        private System.Windows.Forms.Label              labelSwitch2Open;
        private System.Windows.Forms.ComboBox           comboBoxSw2Open;
        private System.Windows.Forms.Label              labelSwitch2Close;
        private System.Windows.Forms.ComboBox           comboBoxSw2Close;
        private System.Windows.Forms.Label              labelSwitch1Open;
        private System.Windows.Forms.ComboBox           comboBoxSw1Open;
        private System.Windows.Forms.Label              labelSwitch1Close;
        private System.Windows.Forms.ComboBox           comboBoxSw1Close;

        /// <summary>
        /// Holds the lists in the order they were initialised (switch 1 close, switch 1 open,
        /// switch 2 close, switch 2 open); the validator only looks at boxes registered here.
        /// </summary>
        private List<ComboBox> comboBoxList = new List<ComboBox>();


        public SwitchConfigurationDialog(bool switch2Available, int closeCommand1, int closeValue1, int openCommand1, int openValue1, int closeCommand2, int closeValue2, int openCommand2, int openValue2)
		{
			InitializeComponent();

            // Setting SelectedItem inside initComboBox already fires the validator, but only with
            // the boxes registered so far, so the result of these intermediate runs is not final.
            initComboBox(comboBoxSw1Close, 1, closeCommand1, closeValue1);
            initComboBox(comboBoxSw1Open,  1, openCommand1,  openValue1 );
            initComboBox(comboBoxSw2Close, 2, closeCommand2, closeValue2);
            initComboBox(comboBoxSw2Open,  2, openCommand2,  openValue2 );
            // The switch 2 boxes keep their preselected value when disabled, and the validator
            // still counts them.
            if (!switch2Available)
            {
                comboBoxSw2Close.Enabled = false;
                comboBoxSw2Open .Enabled = false;
            }

            // Re-validates once all four boxes are registered, so OK reflects the full starting
            // selection; the designer leaves OK disabled until then.
            comboBox_SelectedIndexChanged(this, new EventArgs());
		}


        /* -------------------------------------------------------------------------------------------------------------------------- */
        /*  Private methods                                                                                                           */
        /* -------------------------------------------------------------------------------------------------------------------------- */
        private void initComboBox(ComboBox comboBox, int switchNumber, int command, int value)
        {
            // The integer is the tag's value: Disabled carries 0, the two Standby entries carry 1
            // and 0, and presets carry 1 to 100, so each box gets 103 items.
            comboBox.Items.Add(new SwitchConfigurationTag(SwitchConfigurationTag.SwitchConfigurationTagType.Disabled, 0, switchNumber));
            comboBox.Items.Add(new SwitchConfigurationTag(SwitchConfigurationTag.SwitchConfigurationTagType.Standby,  1, switchNumber));
            comboBox.Items.Add(new SwitchConfigurationTag(SwitchConfigurationTag.SwitchConfigurationTagType.Standby,  0, switchNumber));
            for (int i = 1; i <= 100; i++)
            {
                comboBox.Items.Add(new SwitchConfigurationTag(SwitchConfigurationTag.SwitchConfigurationTagType.Preset, i, switchNumber));
            }
            comboBoxList.Add(comboBox);

            // Selects the item whose Command and Value equal the caller's pair; the loop does not
            // stop early, so if several match, the last one wins. If none match, the box stays
            // unselected and OK stays disabled.
            foreach (Object o in comboBox.Items)
            {
                SwitchConfigurationTag s = o as SwitchConfigurationTag;
                if (s.Command == command  &&  s.Value == value)
                {
                    comboBox.SelectedItem = o;
                }
            }
        }


        /* -------------------------------------------------------------------------------------------------------------------------- */
        /*  Callbacks                                                                                                                 */
        /* -------------------------------------------------------------------------------------------------------------------------- */
        private void buttonReset_Click(object sender, EventArgs e)
        {
            // Index 0 is the Disabled entry; each assignment fires the validator, and with all
            // four boxes Disabled both counters are zero and OK becomes enabled.
            comboBoxSw1Close.SelectedIndex = 0;
            comboBoxSw1Open .SelectedIndex = 0;
            comboBoxSw2Close.SelectedIndex = 0;
            comboBoxSw2Open .SelectedIndex = 0;
        }


        /// <summary>
        /// Rules enforced: every box has a selection; on one switch, non-disabled choices share one
        /// type; no two boxes hold the same type and value; presets are used in at most two boxes;
        /// Standby is used in none or exactly two. For example, switch 1 close Standby 1 and open
        /// Standby 0 with switch 2 Disabled passes: Standby count is 2 and the values differ.
        /// </summary>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool okButtonShouldBeEnabled = true;

            int cntPresets    = 0;
            int cntStandbyOff = 0;

            // First pass tallies Preset and Standby selections; Disabled entries count toward
            // neither.
            foreach (ComboBox comboBox in comboBoxList)
            {
                SwitchConfigurationTag item = comboBox.SelectedItem as SwitchConfigurationTag;
                if (item != null)
                {
                    switch (item.Type)
                    {
                        case SwitchConfigurationTag.SwitchConfigurationTagType.Preset:  cntPresets++;    break;
                        case SwitchConfigurationTag.SwitchConfigurationTagType.Standby: cntStandbyOff++; break;
                    }
                }
                else
                {
                    okButtonShouldBeEnabled = false;
                }
            }

            // Second pass compares every ordered pair of boxes, including a box with itself, which
            // the Equals test in the second rule is there to exclude.
            foreach (ComboBox comboBox1 in comboBoxList)
            {
                SwitchConfigurationTag item1 = comboBox1.SelectedItem as SwitchConfigurationTag;
                foreach (ComboBox comboBox2 in comboBoxList)
                {
                    SwitchConfigurationTag item2 = comboBox2.SelectedItem as SwitchConfigurationTag;
                    if (item1 != null  &&  item2 != null)
                    {
                        if (item1.Type != SwitchConfigurationTag.SwitchConfigurationTagType.Disabled  &&  item2.Type != SwitchConfigurationTag.SwitchConfigurationTagType.Disabled)
                        {
                            // Blocks mixing types on one switch, e.g. switch 1 close Preset 3 with
                            // switch 1 open Standby 1.
                            if (item1.SwitchNumber == item2.SwitchNumber  &&  item1.Type != item2.Type)
                            {
                                okButtonShouldBeEnabled = false;
                            }
                            // Blocks repeats across boxes, e.g. Preset 5 chosen on both switches,
                            // or Standby 1 chosen twice.
                            if (!item1.Equals(item2)  &&  item1.Type == item2.Type  &&  item1.Value == item2.Value)
                            {
                                okButtonShouldBeEnabled = false;
                            }
                        }
                    }
                    else
                    {
                        okButtonShouldBeEnabled = false;
                    }
                }
            }

            // With four boxes the count runs 0 to 4, so this rejects three or four presets.
            if (cntPresets > 0)
            {
                if (cntPresets < 1 ||  cntPresets > 2)
                {
                    okButtonShouldBeEnabled = false;
                }
            }
            // A single Standby selection is rejected, so Standby entries must come as a pair.
            if (cntStandbyOff > 0)
            {
                if (cntStandbyOff != 2)
                {
                    okButtonShouldBeEnabled = false;
                }
            }

            buttonOk.Enabled = okButtonShouldBeEnabled;
        }


        /* -------------------------------------------------------------------------------------------------------------------------- */
        /*  Properties                                                                                                                */
        /* -------------------------------------------------------------------------------------------------------------------------- */
        private SwitchConfigurationTag getCommandAndValue(ComboBox comboBox)
        {
            // Returns null when the box has no selection, with no Disabled fallback unlike the
            // properties below.
            SwitchConfigurationTag configTag = comboBox.SelectedItem as SwitchConfigurationTag;
            return configTag;
        }

        /// <summary>
        /// Each property returns the selected tag or, when the box has nothing selected, a new
        /// Disabled tag with value 0 for that switch, so callers never receive null.
        /// </summary>
        public SwitchConfigurationTag Sw1Close
        {
            get
            {
                SwitchConfigurationTag configTag = this.comboBoxSw1Close.SelectedItem as SwitchConfigurationTag;
                if (configTag == null)
                {
                    configTag = new SwitchConfigurationTag(SwitchConfigurationTag.SwitchConfigurationTagType.Disabled, 0, 1);
                }
                return configTag;
            }
        }

        public SwitchConfigurationTag Sw1Open
        {
            get
            {
                SwitchConfigurationTag configTag = this.comboBoxSw1Open.SelectedItem as SwitchConfigurationTag;
                if (configTag == null)
                {
                    configTag = new SwitchConfigurationTag(SwitchConfigurationTag.SwitchConfigurationTagType.Disabled, 0, 1);
                }
                return configTag;
            }
        }

        public SwitchConfigurationTag Sw2Close
        {
            get
            {
                SwitchConfigurationTag configTag = this.comboBoxSw2Close.SelectedItem as SwitchConfigurationTag;
                if (configTag == null)
                {
                    configTag = new SwitchConfigurationTag(SwitchConfigurationTag.SwitchConfigurationTagType.Disabled, 0, 2);
                }
                return configTag;
            }
        }

        public SwitchConfigurationTag Sw2Open
        {
            get
            {
                SwitchConfigurationTag configTag = this.comboBoxSw2Open.SelectedItem as SwitchConfigurationTag;
                if (configTag == null)
                {
                    configTag = new SwitchConfigurationTag(SwitchConfigurationTag.SwitchConfigurationTagType.Disabled, 0, 2);
                }
                return configTag;
            }
        }


        /* -------------------------------------------------------------------------------------------------------------------------- */
        /*  Disposing                                                                                                                 */
        /* -------------------------------------------------------------------------------------------------------------------------- */
        protected override void Dispose(bool disposing)
		{
			// components is only disposed when called from Dispose() rather than a finalizer; the
			// child controls are released by the base Form.
			if (disposing  &&  (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		/* -------------------------------------------------------------------------------------------------------------------------- */
        /*  Init                                                                                                                      */
        /* -------------------------------------------------------------------------------------------------------------------------- */
        private void InitializeComponent()
        {
			this.split = new System.Windows.Forms.SplitContainer();
			this.labelSwitch2Open = new System.Windows.Forms.Label();
			this.comboBoxSw2Open = new System.Windows.Forms.ComboBox();
			this.labelSwitch2Close = new System.Windows.Forms.Label();
			this.comboBoxSw2Close = new System.Windows.Forms.ComboBox();
			this.labelSwitch1Open = new System.Windows.Forms.Label();
			this.comboBoxSw1Open = new System.Windows.Forms.ComboBox();
			this.labelSwitch1Close = new System.Windows.Forms.Label();
			this.comboBoxSw1Close = new System.Windows.Forms.ComboBox();
			this.buttonReset = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.split)).BeginInit();
			this.split.Panel1.SuspendLayout();
			this.split.Panel2.SuspendLayout();
			this.split.SuspendLayout();
			this.SuspendLayout();
			// 
			// split
			// 
			this.split.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.split.Dock = System.Windows.Forms.DockStyle.Fill;
			this.split.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.split.Location = new System.Drawing.Point(0, 0);
			this.split.Name = "split";
			this.split.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// split.Panel1
			// 
			this.split.Panel1.Controls.Add(this.labelSwitch2Open);
			this.split.Panel1.Controls.Add(this.comboBoxSw2Open);
			this.split.Panel1.Controls.Add(this.labelSwitch2Close);
			this.split.Panel1.Controls.Add(this.comboBoxSw2Close);
			this.split.Panel1.Controls.Add(this.labelSwitch1Open);
			this.split.Panel1.Controls.Add(this.comboBoxSw1Open);
			this.split.Panel1.Controls.Add(this.labelSwitch1Close);
			this.split.Panel1.Controls.Add(this.comboBoxSw1Close);
			// 
			// split.Panel2
			// 
			this.split.Panel2.Controls.Add(this.buttonReset);
			this.split.Panel2.Controls.Add(this.buttonOk);
			this.split.Panel2.Controls.Add(this.buttonCancel);
			this.split.Size = new System.Drawing.Size(636, 204);
			this.split.SplitterDistance = 142;
			this.split.TabIndex = 0;
			// 
			// labelSwitch2Open
			// 
			this.labelSwitch2Open.AutoSize = true;
			this.labelSwitch2Open.Location = new System.Drawing.Point(326, 77);
			this.labelSwitch2Open.Name = "labelSwitch2Open";
			this.labelSwitch2Open.Size = new System.Drawing.Size(75, 13);
			this.labelSwitch2Open.TabIndex = 5;
			this.labelSwitch2Open.Text = "Switch 2 open";
			// 
			// comboBoxSw2Open
			// 
			this.comboBoxSw2Open.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSw2Open.FormattingEnabled = true;
			this.comboBoxSw2Open.Location = new System.Drawing.Point(407, 74);
			this.comboBoxSw2Open.Name = "comboBoxSw2Open";
			this.comboBoxSw2Open.Size = new System.Drawing.Size(200, 21);
			this.comboBoxSw2Open.TabIndex = 6;
			this.comboBoxSw2Open.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// labelSwitch2Close
			// 
			this.labelSwitch2Close.AutoSize = true;
			this.labelSwitch2Close.Location = new System.Drawing.Point(326, 20);
			this.labelSwitch2Close.Name = "labelSwitch2Close";
			this.labelSwitch2Close.Size = new System.Drawing.Size(76, 13);
			this.labelSwitch2Close.TabIndex = 4;
			this.labelSwitch2Close.Text = "Switch 2 close";
			// 
			// comboBoxSw2Close
			// 
			this.comboBoxSw2Close.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSw2Close.FormattingEnabled = true;
			this.comboBoxSw2Close.Location = new System.Drawing.Point(408, 17);
			this.comboBoxSw2Close.Name = "comboBoxSw2Close";
			this.comboBoxSw2Close.Size = new System.Drawing.Size(200, 21);
			this.comboBoxSw2Close.TabIndex = 7;
			this.comboBoxSw2Close.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// labelSwitch1Open
			// 
			this.labelSwitch1Open.AutoSize = true;
			this.labelSwitch1Open.Location = new System.Drawing.Point(10, 74);
			this.labelSwitch1Open.Name = "labelSwitch1Open";
			this.labelSwitch1Open.Size = new System.Drawing.Size(75, 13);
			this.labelSwitch1Open.TabIndex = 1;
			this.labelSwitch1Open.Text = "Switch 1 open";
			// 
			// comboBoxSw1Open
			// 
			this.comboBoxSw1Open.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSw1Open.FormattingEnabled = true;
			this.comboBoxSw1Open.Location = new System.Drawing.Point(92, 71);
			this.comboBoxSw1Open.Name = "comboBoxSw1Open";
			this.comboBoxSw1Open.Size = new System.Drawing.Size(200, 21);
			this.comboBoxSw1Open.TabIndex = 2;
			this.comboBoxSw1Open.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// labelSwitch1Close
			// 
			this.labelSwitch1Close.AutoSize = true;
			this.labelSwitch1Close.Location = new System.Drawing.Point(10, 20);
			this.labelSwitch1Close.Name = "labelSwitch1Close";
			this.labelSwitch1Close.Size = new System.Drawing.Size(76, 13);
			this.labelSwitch1Close.TabIndex = 0;
			this.labelSwitch1Close.Text = "Switch 1 close";
			// 
			// comboBoxSw1Close
			// 
			this.comboBoxSw1Close.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSw1Close.FormattingEnabled = true;
			this.comboBoxSw1Close.Location = new System.Drawing.Point(92, 17);
			this.comboBoxSw1Close.Name = "comboBoxSw1Close";
			this.comboBoxSw1Close.Size = new System.Drawing.Size(200, 21);
			this.comboBoxSw1Close.TabIndex = 3;
			this.comboBoxSw1Close.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// buttonReset
			// 
			this.buttonReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonReset.Location = new System.Drawing.Point(10, 21);
			this.buttonReset.Name = "buttonReset";
			this.buttonReset.Size = new System.Drawing.Size(75, 23);
			this.buttonReset.TabIndex = 5;
			this.buttonReset.Text = "Reset";
			this.buttonReset.UseVisualStyleBackColor = true;
			this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Enabled = false;
			this.buttonOk.Location = new System.Drawing.Point(466, 21);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.TabIndex = 4;
			this.buttonOk.Text = "OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(547, 21);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// SwitchConfigurationDialog
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(636, 204);
			this.Controls.Add(this.split);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SwitchConfigurationDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Input contact configuration";
			this.split.Panel1.ResumeLayout(false);
			this.split.Panel1.PerformLayout();
			this.split.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.split)).EndInit();
			this.split.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
