using System.Drawing;
using System.Globalization;

namespace Calderix.GUI
{
    /// <summary>
    /// A dB scale beside a fader of 200 pixels travel: style 0 for a level fader (+12 to -80 dB),
    /// style 1 for an equaliser gain fader (+15 to -15 dB). Marks are spread the way the faders
    /// spread their values (level faders log, equaliser faders linear).
    /// </summary>
    public class GuiScale : GuiElementBase
    {
        private const int Travel = 200;
        private int style;

        public GuiScale(int style)
        {
            this.style = style;
            width = 30;
            height = Travel + 12;
        }

        internal override bool TakesMouse
        {
            get { return false; }
        }

        internal override void Paint(Graphics g)
        {
            double[] marks;
            double lo;
            double hi;
            if (style == 1)
            {
                lo = -15;
                hi = 15;
                marks = new double[] { 15, 10, 5, 0, -5, -10, -15 };
            }
            else
            {
                lo = -80;
                hi = 12;
                marks = new double[] { 12, 6, 0, -6, -12, -20, -30, -40, -60, -80 };
            }
            using (Pen pen = new Pen(GuiDraw.Frame))
            {
                foreach (double m in marks)
                {
                    double t = style == 1 ? (m - lo) / (hi - lo) : 1 - System.Math.Sqrt((hi - m) / (hi - lo));
                    int yy = 6 + (int)((1 - t) * Travel);
                    g.DrawLine(pen, 0, yy, m == 0 ? 8 : 4, yy);
                    GuiDraw.Text(g, m.ToString("+0;-0;0", CultureInfo.InvariantCulture), GuiDraw.TinyFont, GuiDraw.TextColor, new Rectangle(9, yy - 6, Width - 9, 12), GuiDraw.Left);
                }
            }
        }
    }
}
