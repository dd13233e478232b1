/*
 * A clickable strip that reports its channel and draws itself from the window's current selection.
 * A left click raises Selected with the channel and whether Ctrl was held. The switch never
 * changes the selection itself. Each Paint asks the owner whether the channel is selected. It
 * picks the image, or a drawn button when no image is drawn, and then writes the label on top.
 * ConnectData supplies the ChannelName used for that label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// Selects the channel its window acts on; shows the channel's name (or "Ch n") and is lit
    /// while its channel is selected. Ctrl+click adds the channel in windows without overlap.
    /// </summary>
    public class ChannelSwitch : GuiElementBase
    {
        private Image imgOff;
        private Image imgOn;
        private Image imgHighlight;
        private int channel;
        private bool useChannelName;
        private ChannelName channelName;

        public event ChannelSwitchEventHandler Selected;

        public ChannelSwitch(Image imgOff, Image imgOn, Image imgHighlight, int channel, bool useChannelName)
        {
            this.imgOff = imgOff;
            this.imgOn = imgOn;
            this.imgHighlight = imgHighlight;
            this.channel = channel;
            this.useChannelName = useChannelName;
            // The size comes from the off image, or from the on image when there is no off image.
            SizeFrom(imgOff ?? imgOn, 40, 18);
        }

        public int Channel
        {
            get { return channel; }
        }

        /// <summary>
        /// A null name is ignored, so any name connected earlier stays and the label does not fall
        /// back to "Ch n".
        /// </summary>
        public void ConnectData(ChannelName n)
        {
            if (n != null)
            {
                channelName = n;
                base.ConnectData(n);
            }
        }

        protected override bool Accepts(DataType data)
        {
            return data is ChannelName;
        }

        /// <summary>
        /// The selection is not stored here; it is read from the owner on each paint, so without an
        /// owner the switch is never lit.
        /// </summary>
        private bool selected
        {
            get { return Owner != null && Owner.IsChannelSelected(channel); }
        }

        internal override void MouseDown(Point p, MouseButtons button, Keys modifiers)
        {
            if (button == MouseButtons.Left && Selected != null)
            {
                // Ctrl is tested as a flag, so Ctrl+Shift also counts as adding the channel.
                Selected(this, new ChannelSwitchEventArgs(channel, (modifiers & Keys.Control) == Keys.Control));
            }
        }

        internal override void Paint(Graphics g)
        {
            bool on = selected;
            // The highlight image, when given, wins over the on or off state while the mouse is
            // over the switch.
            Image img = hovered && imgHighlight != null ? imgHighlight : (on ? imgOn : imgOff);
            Rectangle r = new Rectangle(0, 0, Width, Height);
            if (!GuiDraw.Image(g, img, 0, 0))
            {
                // This button fallback is drawn when GuiDraw.Image reports false, and it uses the
                // same on, hover and face states as the images.
                GuiDraw.Button(g, r, on, on ? CalteZaColor.Blue : (hovered ? GuiDraw.FaceLight : GuiDraw.Face));
            }
            // For example, channel 3 with no connected name or with useChannelName false shows "Ch
            // 3".
            string label = (useChannelName && channelName != null) ? channelName.Name : "Ch " + channel.ToString();
            GuiDraw.Text(g, label, GuiDraw.Font, GuiDraw.TextColor, r, GuiDraw.Center);
        }
    }
}
