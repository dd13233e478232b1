using System;
using System.Drawing;
using System.Windows.Forms;

namespace Calderix.GUI
{
    /// <summary>
    /// A vertical fader: the knob (img, highlight while held or under the mouse) travels range
    /// pixels from max at the top to min at the bottom, on a line image if one is given; the value
    /// text is drawn below. A log fader gives more travel to the top of the range (geometric for
    /// ranges above 0). Dragging the knob, clicking the track or turning the wheel sets the value
    /// on the connected data (see GuiValueElement).
    /// </summary>
    public class GuiFader : GuiValueElement
    {
        private const int ScaleWidth = 28;
        private const int ValueHeight = 14;
        private Image knob;
        private Image knobHighlight;
        private Image line;
        private int range;
        private bool logScale;
        private GuiFaderScaleDrawStyle scaleStyle = GuiFaderScaleDrawStyle.None;
        private bool dragging;
        private int dragStartY;
        private int dragStartTop;
        private int knobWidth;
        private int knobHeight;

        public GuiFader(Image knob, Image knobHighlight, int range, int x, int y, float min, float max, bool logScale)
            : base(min, max)
        {
            this.knob = knob;
            this.knobHighlight = knobHighlight;
            // The travel is at least 10 pixels, which also keeps top / range from dividing by
            // zero.
            this.range = Math.Max(10, range);
            this.logScale = logScale;
            this.x = x;
            this.y = y;
            knobWidth = knob != null ? knob.Width : 24;
            // Without art the knob is at most 16 pixels high (12 with no image). With art it keeps
            // the image's full height.
            knobHeight = knob != null ? Math.Min(knob.Height, 16) : 12;
            if (knob != null && !Calderix.Communication.Types.GfxLoader.IsBlank(knob))
            {
                knobHeight = knob.Height;
            }
            updateSize();
        }

        public GuiFaderScaleDrawStyle ScaleStyle
        {
            get { return scaleStyle; }
            set
            {
                scaleStyle = value;
                updateSize();
            }
        }

        /// <summary>
        /// Draws this image as the fader's track behind the knob.
        /// </summary>
        public void DrawFaderLine(Image line)
        {
            this.line = line;
        }

        private void updateSize()
        {
            width = Math.Max(knobWidth, 24) + (scaleStyle != GuiFaderScaleDrawStyle.None ? ScaleWidth : 0);
            // Height is knob travel plus knob height plus the value text strip.
            height = range + knobHeight + ValueHeight;
        }

        private int trackX
        {
            get { return Math.Max(knobWidth, 24) / 2; }
        }

        private int knobTop(double v)
        {
            // Position 1 puts the knob top at 0 and position 0 at range. Example: range 100,
            // position 0.25 gives top 75.
            return (int)Math.Round((1 - ToPosition(v)) * range);
        }

        protected override double ToPosition(double v)
        {
            double lo = Min;
            double hi = Max;
            v = Clamp(v);
            if (!logScale)
            {
                return base.ToPosition(v);
            }
            if (lo > 0)
            {
                return Math.Log(v / lo) / Math.Log(hi / lo);
            }
            // For ranges reaching 0 or below, a square root is used. Example: -60..0, v = -15
            // gives 1 - sqrt(15/60) = 0.5, so the top quarter of the range takes the upper half of
            // the travel.
            return 1 - Math.Sqrt((hi - v) / (hi - lo));
        }

        protected override double FromPosition(double t)
        {
            double lo = Min;
            double hi = Max;
            t = Math.Max(0, Math.Min(1, t));
            if (!logScale)
            {
                return base.FromPosition(t);
            }
            if (lo > 0)
            {
                return lo * Math.Pow(hi / lo, t);
            }
            // Inverse of the square-root map in ToPosition.
            return hi - (hi - lo) * (1 - t) * (1 - t);
        }

        private Rectangle knobRect(double v)
        {
            return new Rectangle(trackX - knobWidth / 2, knobTop(v), knobWidth, knobHeight);
        }

        internal override void MouseDown(Point p, MouseButtons button, Keys modifiers)
        {
            if (button != MouseButtons.Left)
            {
                return;
            }
            Rectangle k = knobRect(ShownValue);
            if (!k.Contains(p))
            {
                // A click on the track moves the knob's centre there.
                int top = Math.Max(0, Math.Min(range, p.Y - knobHeight / 2));
                WriteValue(FromPosition(1 - (double)top / range));
                // Recomputed so the drag continues from the knob's new place.
                k = knobRect(ShownValue);
            }
            dragging = true;
            dragStartY = p.Y;
            // The drag follows the knob top, so grabbing the knob off-centre does not make it
            // jump.
            dragStartTop = k.Top;
            Invalidate();
        }

        internal override void MouseMove(Point p, MouseButtons button)
        {
            if (dragging)
            {
                int top = Math.Max(0, Math.Min(range, dragStartTop + p.Y - dragStartY));
                WriteValue(FromPosition(1 - (double)top / range));
            }
        }

        internal override void MouseUp(Point p, MouseButtons button)
        {
            dragging = false;
            Invalidate();
        }

        internal override void MouseWheel(int delta, Keys modifiers)
        {
            Step(delta > 0 ? 1 : -1);
        }

        internal override void Paint(Graphics g)
        {
            double v = ShownValue;
            int tx = trackX;
            // The track starts half a knob down, so the knob's centre runs along it.
            int trackTop = knobHeight / 2;
            if (!GuiDraw.Image(g, line, tx - (line != null ? line.Width / 2 : 0), 0))
            {
                GuiDraw.Box(g, new Rectangle(tx - 2, trackTop, 4, range), Color.FromArgb(25, 25, 25), GuiDraw.Frame);
            }

            if (scaleStyle != GuiFaderScaleDrawStyle.None)
            {
                paintScale(g, Math.Max(knobWidth, 24) + 2, trackTop);
            }

            Rectangle k = knobRect(v);
            bool lit = dragging || hovered;
            // The highlight is used only when one is given; otherwise the normal knob is drawn
            // while held.
            if (!GuiDraw.Image(g, lit && knobHighlight != null ? knobHighlight : knob, k.X, k.Y))
            {
                GuiDraw.Button(g, k, false, lit ? CalteZaColor.Blue : GuiDraw.FaceLight);
                using (Pen pen = new Pen(Color.White))
                {
                    g.DrawLine(pen, k.Left + 2, k.Top + k.Height / 2, k.Right - 3, k.Top + k.Height / 2);
                }
            }
            GuiDraw.Text(g, DataValue.Format(MemberName, v), GuiDraw.TinyFont, GuiDraw.TextColor, new Rectangle(-10, range + knobHeight, Width + 20, ValueHeight), GuiDraw.Center);
        }

        private void paintScale(Graphics g, int left, int top)
        {
            double[] marks;
            if (scaleStyle == GuiFaderScaleDrawStyle.EQ)
            {
                // Symmetric marks. Example: -12..12 gives +12, +6, 0, -6, -12.
                marks = new double[] { Max, Max / 2, 0, Min / 2, Min };
            }
            else
            {
                // Fixed dB marks; those outside Min..Max are skipped below.
                marks = new double[] { Max, 6, 0, -6, -12, -20, -40, Min };
            }
            using (Pen pen = new Pen(GuiDraw.Frame))
            {
                foreach (double m in marks)
                {
                    if (m < Min || m > Max)
                    {
                        continue;
                    }
                    int yy = top + knobTop(m);
                    // The 0 mark gets a longer tick (6 pixels against 3).
                    g.DrawLine(pen, left, yy, left + (m == 0 ? 6 : 3), yy);
                    // The format always shows a sign except on zero, e.g. "+6", "-12", "0".
                    GuiDraw.Text(g, m.ToString("+0;-0;0", System.Globalization.CultureInfo.InvariantCulture), GuiDraw.TinyFont, GuiDraw.TextColor, new Rectangle(left + 6, yy - 6, ScaleWidth - 6, 12), GuiDraw.Left);
                }
            }
        }
    }
}
