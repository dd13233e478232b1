/*
 * Lets the user pick a speaker preset per speaker channel of a device and load the changed ones.
 * The constructor gathers the device's numbered SpeakerPresetName items into one shared list and
 * builds a label and a drop-down per channel, keyed by channel in lists. Each drop-down starts on
 * the channel's current preset. A preset's NewData only sets updateLists, and the form's timer
 * later rebuilds every drop-down from the shared list. OK compares each selection with the current
 * preset again, and closing the form unsubscribes from every preset.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// Loads speaker presets channel by channel on a device whose speaker channels are not
    /// linked: one drop-down of the device's speaker presets per speaker channel, starting on the
    /// channel's current preset. OK loads the preset on every channel whose choice was changed.
    /// </summary>
    public partial class LoadSpeakerWindow : Form
    {
        private CalderixDevice device;
        private Dictionary<int, ComboBox> lists = new Dictionary<int, ComboBox>();
        private List<SpeakerPresetName> presets = new List<SpeakerPresetName>();
        private bool updateLists = false;

        public LoadSpeakerWindow(CalderixDevice sender, Dict dict)
        {
            this.device = sender;

            InitializeComponent();

            this.Text = dict.Get(Translate_Sentences.speaker_presets);
            buttonOk.Text = dict.Get(Translate_Sentences.ok);
            buttonCancel.Text = dict.Get(Translate_Sentences.cancel);

            foreach (DataType d in sender.Data)
            {
                SpeakerPresetName p = d as SpeakerPresetName;
                // Presets numbered 0 or below are left out, so a channel whose current number is 0
                // starts with nothing selected.
                if (p != null && p.Nr > 0)
                {
                    presets.Add(p);
                    p.NewData += new EventHandler(preset_NewData);
                }
            }

            int offsetY = 0;
            // Each channel takes a 44-pixel row: the label at offsetY and the drop-down 16 pixels
            // below it.
            for (int ch = sender.FirstSpeakerChannel; ch <= sender.LastSpeakerChannel; ch++)
            {
                Label label = new Label();
                label.Location = new System.Drawing.Point(0, offsetY);
                label.AutoSize = true;
                label.Text = dict.Get(Translate_Sentences.speaker) + " " + channelText(ch);
                label.Parent = panelChannels;

                ComboBox combo = new ComboBox();
                combo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                combo.DropDownStyle = ComboBoxStyle.DropDownList;
                combo.MaxDropDownItems = 16;
                combo.Location = new System.Drawing.Point(0, offsetY + 16);
                combo.Width = panelChannels.Width;
                combo.Items.AddRange(presets.ToArray());
                combo.Parent = panelChannels;
                lists.Add(ch, combo);

                selectCurrent(ch);
                offsetY += 44;
            }
            // The form grows only by the rows beyond the panel's designed height; for 3 channels
            // offsetY is 132, so a 44-pixel panel adds 88 pixels.
            this.Height += Math.Max(0, offsetY - panelChannels.Height);
        }

        /// <summary>
        /// A channel with a non-empty name gives text such as "2 (Left)"; otherwise it is just the
        /// number. If several ChannelName items match, the last one wins.
        /// </summary>
        private string channelText(int channel)
        {
            string name = "";
            foreach (DataType d in device.Data)
            {
                ChannelName cn = d as ChannelName;
                if (cn != null && cn.Channel == channel)
                    name = cn.Name;
            }
            if (name != "")
                return channel + " (" + name + ")";
            return channel.ToString();
        }

        /// <summary>
        /// Returns 0 when the device reports no current preset for the channel.
        /// </summary>
        private int currentNr(int channel)
        {
            CurrentSpeakerPresetName current = device.GetCurrentSpeakerPresetName(channel);
            if (current != null)
                return current.Nr;
            return 0;
        }

        private void selectCurrent(int channel)
        {
            int nr = currentNr(channel);
            // If several presets share the number, the last match stays selected.
            foreach (SpeakerPresetName p in lists[channel].Items)
            {
                if (p.Nr == nr)
                    lists[channel].SelectedItem = p;
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            foreach (KeyValuePair<int, ComboBox> list in lists)
            {
                SpeakerPresetName p = list.Value.SelectedItem as SpeakerPresetName;
                // Reading the current number here, not at construction, means a channel is loaded
                // only if its choice still differs from what the device holds now. A channel with
                // no selection is skipped.
                if (p != null && p.Nr != currentNr(list.Key))
                    device.LoadSpeakerPreset(list.Key, p.Nr);
            }
        }

        private void preset_NewData(object sender, EventArgs e)
        {
            // May come from the communication thread; the timer updates the drop-downs.
            updateLists = true;
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            if (!updateLists)
                return;
            // The flag is cleared before rebuilding, so a NewData arriving during the rebuild
            // triggers another pass on a later tick.
            updateLists = false;

            foreach (ComboBox combo in lists.Values)
            {
                // Re-adding the items makes the drop-down show the presets' new names.
                object selected = combo.SelectedItem;
                combo.BeginUpdate();
                combo.Items.Clear();
                combo.Items.AddRange(presets.ToArray());
                // The selection is restored by reference, which works because the same preset
                // objects are re-added.
                combo.SelectedItem = selected;
                combo.EndUpdate();
            }
        }

        private void LoadSpeakerWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removing with a new delegate finds the one added in the constructor, since delegates
            // compare by target and method; without this, the presets would keep calling into the
            // closed form.
            foreach (SpeakerPresetName p in presets)
            {
                p.NewData -= new EventHandler(preset_NewData);
            }
        }
    }
}
