/*
 * Builds a volume group window from skin images and passes each data call on to its parts.
 * ConnectData, ResetConnectedData and InitFromConnectedData act on the window first and then on
 * the fader, when present, and on the on button. This keeps all three bound to the same volumes.
 * The fader shifts gains through the relative mode, while the step buttons write each volume's
 * Gain directly.
 */
using System;
using System.Drawing;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// A volume group window (100x220): a fader moving the gains of all connected volumes by the
    /// same amount (so their differences stay), an on button for all of them and +1/-1 dB buttons
    /// (repeating while held). A compact group has no fader; a closable one has a close button.
    /// </summary>
    public class GuiVolumeGroupWidget : GuiWidget
    {
        private GuiFader fader;
        private GuiToggleButton on;

        public GuiVolumeGroupWidget(GfxLoader skin, bool compact, bool closable, Dict dict)
            : base(skin.Image("widget100x220.png"), 0, 0)
        {
            SetDict(dict);
            if (!compact)
            {
                // The fader spans Volume.MinGain to Volume.MaxGain.
                fader = new GuiFader(skin.Image("fader_knob24x12.png"), null, 140, 4, 28, (float)Volume.MinGain, (float)Volume.MaxGain, true);
                fader.ScaleStyle = GuiFaderScaleDrawStyle.Gain;
                fader.SetType("Gain");
                fader.SetIsGroup();
                // Relative makes the fader add the difference between the new value and the value
                // shown for its first datum to each volume's own gain, clamped to the range. For
                // example, gains of -10 and -4 with -10 shown, and the fader moved to -7, give a
                // delta of +3 and new gains of -7 and -1.
                fader.Relative = true;
                Add(fader);
            }

            on = new GuiToggleButton(null, null);
            on.X = 60;
            on.Y = 30;
            on.Width = 36;
            on.Text = "On";
            // As a group button it switches the On member of every connected volume at once, but
            // it shows the state of the first one only.
            on.SetIsGroup();
            Add(on);

            GuiButton up = new GuiButton(null, null);
            up.X = 60;
            up.Y = 56;
            up.Width = 36;
            up.Text = "+1 dB";
            up.Repeat = 150;
            up.Clicked += new EventHandler(up_Clicked);
            Add(up);

            GuiButton down = new GuiButton(null, null);
            down.X = 60;
            down.Y = 80;
            down.Width = 36;
            down.Text = "-1 dB";
            down.Repeat = 150;
            down.Clicked += new EventHandler(down_Clicked);
            Add(down);

            if (closable)
            {
                AddCloseButton(skin.Image("close14x14.png"), skin.Image("close_highlight14x14.png"));
            }
        }

        protected override bool Accepts(DataType data)
        {
            return data is Volume;
        }

        public override void ConnectData(DataType volume)
        {
            // Null and non-volume data are dropped before anything is bound, so the children only
            // ever receive volumes.
            if (volume == null || !Accepts(volume))
            {
                return;
            }
            // The window is bound first, then its children, so ConnectedDataList and the
            // children's data hold the same volumes.
            base.ConnectData(volume);
            if (fader != null)
            {
                fader.ConnectData(volume);
            }
            on.ConnectData(volume);
        }

        public override void ResetConnectedData()
        {
            // Resets in the same order as ConnectData binds, so no child keeps a volume the window
            // has dropped.
            base.ResetConnectedData();
            if (fader != null)
            {
                fader.ResetConnectedData();
            }
            on.ResetConnectedData();
        }

        public override void InitFromConnectedData()
        {
            // Children initialise after the window, in the same order as binding.
            base.InitFromConnectedData();
            if (fader != null)
            {
                fader.InitFromConnectedData();
            }
            on.InitFromConnectedData();
        }

        private void up_Clicked(object sender, EventArgs e)
        {
            step(1);
        }

        private void down_Clicked(object sender, EventArgs e)
        {
            step(-1);
        }

        /// <summary>
        /// Moves every connected gain by dB (each clamped by its volume).
        /// </summary>
        private void step(double dB)
        {
            foreach (DataType d in ConnectedDataList)
            {
                // The cast relies on ConnectData letting only Volume data in.
                Volume v = (Volume)d;
                // Each volume moves from its own current gain; for example, -3 with +1 dB becomes
                // -2, so the spacing between volumes stays the same.
                DataValue.Set(v, "Gain", v.Gain + dB);
            }
            // The window is redrawn once after all gains are written, rather than once per volume.
            Invalidate();
        }
    }
}
