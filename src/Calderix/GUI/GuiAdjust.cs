/*
 * Maps a value to a knob position from 0 to 1 and back according to the scale, and Paint turns
 * that position into a rotation. MouseDown remembers the pointer's Y and the position of the shown
 * value. Each MouseMove while dragging adds the vertical distance, divided by the travel, to that
 * start position and writes the result back through FromPosition, so a drag is always measured
 * from the press and never piles up per move. MouseUp ends the drag, and the wheel passes a step
 * of +1 or -1 to the base class.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Calderix.GUI
{
    /// <summary>
    /// A rotary knob: the pointer overlay turns from -135° (min) to +135° (max) over the knob
    /// image, the value text is drawn below. Dragging up or down (150 pixels for the whole range,
    /// 600 with Ctrl) or the wheel sets the value. Lin maps the angle linearly, Log geometrically
    /// (frequencies), Scaled quadratically (finer at the low end, for times and Q).
    /// </summary>
    public class GuiAdjust : GuiValueElement
    {
        private const int ValueHeight = 12;
        private Image knob;
        private Image overlay;
        private GuiAdjustScale scale;
        private int knobSize;
        private bool dragging;
        private int dragStartY;
        private double dragStartPosition;

        public GuiAdjust(Image knob, Image overlay, int x, int y, float min, float max, GuiAdjustScale adjustScale)
            : base(min, max)
        {
            this.knob = knob;
            this.overlay = overlay;
            this.scale = adjustScale;
            this.x = x;
            this.y = y;
            // The knob face is a square on the image's smaller side, or 32 pixels without an
            // image.
            knobSize = knob != null ? Math.Min(knob.Width, knob.Height) : 32;
            // At least 40 wide so the value text has room even under a small knob; the height adds
            // a text row below the knob.
            width = Math.Max(knobSize, 40);
            height = knobSize + ValueHeight;
        }

        protected override double ToPosition(double v)
        {
            double lo = Min;
            double hi = Max;
            v = Clamp(v);
            switch (scale)
            {
                case GuiAdjustScale.Log:
                    // The geometric mapping needs a positive minimum; with lo <= 0 it falls
                    // through to the base linear mapping. Example: lo 20, hi 20000, v 632 gives
                    // log(31.6)/log(1000) ≈ 0.5.
                    if (lo > 0)
                    {
                        return Math.Log(v / lo) / Math.Log(hi / lo);
                    }
                    break;
                case GuiAdjustScale.Scaled:
                    // The square root of the linear fraction gives more knob travel to low values:
                    // lo 0, hi 100, v 25 gives 0.5, so half a turn reaches only a quarter of the
                    // range.
                    return Math.Sqrt((v - lo) / (hi - lo));
            }
            return base.ToPosition(v);
        }

        protected override double FromPosition(double t)
        {
            double lo = Min;
            double hi = Max;
            // Clamped so a drag past either end stays at min or max.
            t = Math.Max(0, Math.Min(1, t));
            switch (scale)
            {
                case GuiAdjustScale.Log:
                    if (lo > 0)
                    {
                        // Inverse of the log mapping: with 20..20000, t 0.5 gives 20 · 1000^0.5 ≈
                        // 632.
                        return lo * Math.Pow(hi / lo, t);
                    }
                    break;
                case GuiAdjustScale.Scaled:
                    // Inverse of the square root: with 0..100, t 0.5 gives 25.
                    return lo + t * t * (hi - lo);
            }
            return base.FromPosition(t);
        }

        internal override void MouseDown(Point p, MouseButtons button, Keys modifiers)
        {
            if (button == MouseButtons.Left)
            {
                dragging = true;
                dragStartY = p.Y;
                // The start position is kept so each move is applied relative to the press.
                dragStartPosition = ToPosition(ShownValue);
                Invalidate();
            }
        }

        internal override void MouseMove(Point p, MouseButtons button)
        {
            if (dragging)
            {
                // The Ctrl key is read on every move, so pressing or releasing it mid-drag changes
                // the rate at once.
                double travel = (Control.ModifierKeys & Keys.Control) == Keys.Control ? 600.0 : 150.0;
                // Moving up makes dragStartY - p.Y positive and raises the value; 75 pixels up
                // without Ctrl adds 0.5 to the position.
                WriteValue(FromPosition(dragStartPosition + (dragStartY - p.Y) / travel));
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
            int left = (Width - knobSize) / 2;
            Rectangle k = new Rectangle(left, 0, knobSize, knobSize);
            // Position 0 gives -135°, 0.5 gives 0° (pointing straight up), and 1 gives +135°.
            float angle = (float)(-135 + 270 * ToPosition(v));
            // Returns false when the knob image is blank, and the drawn face below replaces it.
            bool art = GuiDraw.Image(g, knob, left, 0);
            SmoothingMode old = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            if (!art)
            {
                using (Brush b = new SolidBrush(dragging || hovered ? GuiDraw.FaceLight : GuiDraw.Face))
                {
                    // Inset by 1 on the top and left and 2 on the other sides so the anti-aliased
                    // outline stays inside the knob square.
                    g.FillEllipse(b, k.X + 1, k.Y + 1, k.Width - 3, k.Height - 3);
                }
                using (Pen p = new Pen(GuiDraw.Frame))
                {
                    g.DrawEllipse(p, k.X + 1, k.Y + 1, k.Width - 3, k.Height - 3);
                }
            }
            // The state is saved so the translation and rotation are undone before the value text
            // is drawn.
            GraphicsState state = g.Save();
            // Moving the origin to the knob centre makes the rotation turn about that centre.
            g.TranslateTransform(k.X + k.Width / 2f, k.Y + k.Height / 2f);
            g.RotateTransform(angle);
            if (Calderix.Communication.Types.GfxLoader.IsBlank(overlay))
            {
                using (Pen p = new Pen(dragging ? CalteZaColor.Orange : Color.White, 2))
                {
                    // The pointer runs from the centre up to 3 pixels short of the rim; the
                    // rotation set above turns it.
                    g.DrawLine(p, 0, 0, 0, -knobSize / 2f + 3);
                }
            }
            else
            {
                // Centring the overlay on the origin makes it spin about its own middle.
                g.DrawImage(overlay, -overlay.Width / 2f, -overlay.Height / 2f, overlay.Width, overlay.Height);
            }
            g.Restore(state);
            g.SmoothingMode = old;
            // The text box extends 10 pixels past each side of the element so that wider values
            // are less often cut, and it sits in the row under the knob.
            GuiDraw.Text(g, DataValue.Format(MemberName, v), GuiDraw.TinyFont, GuiDraw.TextColor, new Rectangle(-10, knobSize, Width + 20, ValueHeight), GuiDraw.Center);
        }
    }
}
