/*
 * A left press sets down, repaints and raises Clicked at once. When Repeat is positive it also
 * starts a Windows Forms timer whose ticks raise Clicked again while down stays true. MouseUp
 * clears down and disposes the timer. Paint picks the down or up image and falls back to a drawn
 * face.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// A push button raising Clicked; with Repeat (ms) above 0 it raises Clicked again every
    /// Repeat ms while held. A button without caption shows the name of its connected data (e.g.
    /// the current preset's name).
    /// </summary>
    public class GuiButton : GuiElementBase
    {
        private Image imgUp;
        private Image imgDown;
        private bool down;
        private int repeat;
        private Timer repeatTimer;

        public event EventHandler Clicked;

        public GuiButton(Image imgUp, Image imgDown)
        {
            this.imgUp = imgUp;
            this.imgDown = imgDown;
            // The size comes from the up image, or the down image when there is none, or 80 × 20
            // when both are null.
            SizeFrom(imgUp ?? imgDown, 80, 20);
        }

        public int Repeat
        {
            get { return repeat; }
            set { repeat = value; }
        }

        internal override void MouseDown(Point p, MouseButtons button, Keys modifiers)
        {
            if (button != MouseButtons.Left)
            {
                return;
            }
            down = true;
            Invalidate();
            // Clicked fires on the press, not on the release.
            raiseClicked();
            if (repeat > 0)
            {
                // A new timer is made for each press; the repeat > 0 guard keeps its Interval
                // positive.
                repeatTimer = new Timer();
                repeatTimer.Interval = repeat;
                repeatTimer.Tick += new EventHandler(repeatTimer_Tick);
                repeatTimer.Start();
            }
        }

        internal override void MouseUp(Point p, MouseButtons button)
        {
            down = false;
            stopRepeat();
            Invalidate();
        }

        private void repeatTimer_Tick(object sender, EventArgs e)
        {
            // A tick that arrives after the release stops the timer instead of clicking.
            if (down)
            {
                raiseClicked();
            }
            else
            {
                stopRepeat();
            }
        }

        private void stopRepeat()
        {
            if (repeatTimer != null)
            {
                repeatTimer.Stop();
                repeatTimer.Dispose();
                // Nulled so stopRepeat may safely run again from MouseUp or a late tick.
                repeatTimer = null;
            }
        }

        private void raiseClicked()
        {
            if (Clicked != null)
            {
                Clicked(this, new EventArgs());
            }
        }

        private string caption
        {
            get
            {
                // A set Text wins; otherwise the first connected data with a non-null name is
                // shown.
                if (Text != "")
                {
                    return Text;
                }
                foreach (DataType d in ConnectedDataList)
                {
                    string name = DataValue.Name(d);
                    if (name != null)
                    {
                        return name;
                    }
                }
                return "";
            }
        }

        internal override void Paint(Graphics g)
        {
            Rectangle r = new Rectangle(0, 0, Width, Height);
            if (!GuiDraw.Image(g, down ? imgDown : imgUp, 0, 0))
            {
                // The drawn face is blue while pressed and lighter while hovered.
                GuiDraw.Button(g, r, down, down ? CalteZaColor.Blue : (hovered ? GuiDraw.FaceLight : GuiDraw.Face));
            }
            GuiDraw.Text(g, caption, GuiDraw.Font, GuiDraw.TextColor, r, GuiDraw.Center);
        }
    }
}
