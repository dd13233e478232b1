using System;
using System.Drawing;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// A channel's switch of a link group (see LinkGroup): a click presses or releases it
    /// (Selected with Link false), Ctrl+click does so to build a link set (Link true). It keeps
    /// the set of channels it is linked with as bits (channel n = bit n-1), saved in the link
    /// buffer.
    /// </summary>
    public class LinkSwitch : GuiElementBase
    {
        private Image imgOff;
        private Image imgOn;
        private bool pressed;
        private byte linkFlags;

        public event LinkSwitchEventHandler Selected;

        public LinkSwitch(Image imgOff, Image imgOn, int outputs)
        {
            this.imgOff = imgOff;
            this.imgOn = imgOn;
            SizeFrom(imgOff ?? imgOn, 30, 16);
        }

        /// <summary>
        /// The channel of the connected data (0 without data).
        /// </summary>
        public int Channel
        {
            get
            {
                foreach (DataType d in ConnectedDataList)
                {
                    if (d.Channel > 0)
                    {
                        return d.Channel;
                    }
                }
                return 0;
            }
        }

        public bool Pressed
        {
            get { return pressed; }
            set
            {
                pressed = value;
                Invalidate();
            }
        }

        public byte GetLinkFlags()
        {
            return linkFlags;
        }

        public void SetLinkFlags(byte flags)
        {
            linkFlags = flags;
            Invalidate();
        }

        public bool GetLinkSate(int channel)
        {
            if (channel < 1 || channel > 8)
            {
                return false;
            }
            return (linkFlags & (1 << (channel - 1))) != 0;
        }

        public void SetLinkState(int otherChannel, bool pressed)
        {
            if (otherChannel < 1 || otherChannel > 8)
            {
                return;
            }
            if (pressed)
            {
                linkFlags |= (byte)(1 << (otherChannel - 1));
            }
            else
            {
                linkFlags &= (byte)~(1 << (otherChannel - 1));
            }
        }

        internal override void MouseDown(Point p, MouseButtons button, Keys modifiers)
        {
            if (button != MouseButtons.Left)
            {
                return;
            }
            pressed = !pressed;
            if (Selected != null)
            {
                Selected(this, new LinkSwitchEventArgs((modifiers & Keys.Control) == Keys.Control));
            }
            Invalidate();
        }

        internal override void Paint(Graphics g)
        {
            Rectangle r = new Rectangle(0, 0, Width, Height);
            if (!GuiDraw.Image(g, pressed ? imgOn : imgOff, 0, 0))
            {
                GuiDraw.Button(g, r, pressed, pressed ? CalteZaColor.Orange : GuiDraw.Face);
            }
            int channel = Channel;
            GuiDraw.Text(g, channel > 0 ? "Link " + channel.ToString() : "Link", GuiDraw.TinyFont, GuiDraw.TextColor, r, GuiDraw.Center);
        }
    }
}
