/*
 * Holds an editing flag and a buffer of typed text. MouseDown starts an edit and asks the panel to
 * send keys to this field. KeyDown builds the buffer through keyChar, and EndEdit parses it,
 * writes it through the base class and gives the keyboard back. While editing, Paint shows the
 * buffer with a bar after it in a white box; otherwise it formats the shown value.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// A number field: a click starts typing (digits, '.', '-', Backspace), Enter or a click
    /// elsewhere sets the typed value (clamped to lower..upper) on the data, Escape drops it. The
    /// wheel steps the value by a hundredth of the range.
    /// </summary>
    public class GuiEdit : GuiValueElement
    {
        /// <summary>
        /// Background image of the field.
        /// </summary>
        public Image bg;
        private bool editing;
        private string typed = "";

        public GuiEdit(double lower, double upper)
            : base(lower, upper)
        {
            width = 60;
            height = 18;
        }

        public override int Width
        {
            // With a background image the field takes that image's size; the setter still stores
            // the value for when there is none.
            get { return !GfxLoader.IsBlank(bg) ? bg.Width : width; }
            set { base.Width = value; }
        }

        public override int Height
        {
            get { return !GfxLoader.IsBlank(bg) ? bg.Height : height; }
            set { base.Height = value; }
        }

        /// <summary>
        /// The value the layout gives, shown without data and written by "Reset".
        /// </summary>
        public void SetInitialValue(double value)
        {
            // The value is stored as float, so precision beyond float is lost.
            Value = (float)value;
        }

        internal bool Editing
        {
            get { return editing; }
        }

        internal override void MouseDown(Point p, MouseButtons button, Keys modifiers)
        {
            // A click during an edit is ignored, so the typed text is kept.
            if (button == MouseButtons.Left && !editing)
            {
                editing = true;
                typed = "";
                // Without a panel the edit still starts, but no keys are routed to it.
                GuiPanel panel = Panel;
                if (panel != null)
                {
                    panel.SetKeyboardElement(this);
                }
                Invalidate();
            }
        }

        internal override void MouseWheel(int delta, Keys modifiers)
        {
            Step(delta > 0 ? 1 : -1);
        }

        internal override bool KeyDown(KeyEventArgs e)
        {
            if (!editing)
            {
                return false;
            }
            // keyChar returns '\0' for every key that adds no character.
            char c = keyChar(e.KeyCode);
            if (c != '\0')
            {
                // Characters are taken in any order; text that does not parse is dropped on
                // commit.
                typed += c;
            }
            else if (e.KeyCode == Keys.Back)
            {
                if (typed.Length > 0)
                {
                    typed = typed.Substring(0, typed.Length - 1);
                }
            }
            else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
            {
                EndEdit(true);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                EndEdit(false);
            }
            else
            {
                // Unused keys return false so the caller may handle them.
                return false;
            }
            Invalidate();
            return true;
        }

        internal override void EndEdit(bool commit)
        {
            // Ending twice does nothing, e.g. when Enter is followed by a click elsewhere.
            if (!editing)
            {
                return;
            }
            editing = false;
            double v;
            // A comma becomes a dot and the invariant culture is used, so "1,5" and "1.5" both
            // give 1.5; with Escape or text that does not parse, the value stays unchanged.
            if (commit && double.TryParse(typed.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            {
                WriteValue(v);
            }
            typed = "";
            GuiPanel panel = Panel;
            if (panel != null)
            {
                panel.SetKeyboardElement(null);
            }
            Invalidate();
        }

        private static char keyChar(Keys k)
        {
            if (k >= Keys.D0 && k <= Keys.D9)
            {
                // D0 to D9 are consecutive key codes: D7 - D0 is 7, which gives '7'.
                return (char)('0' + (k - Keys.D0));
            }
            if (k >= Keys.NumPad0 && k <= Keys.NumPad9)
            {
                return (char)('0' + (k - Keys.NumPad0));
            }
            switch (k)
            {
                case Keys.OemPeriod:
                case Keys.Decimal:
                // The comma key also types '.', matching the replacement made in EndEdit.
                case Keys.Oemcomma:
                    return '.';
                case Keys.OemMinus:
                case Keys.Subtract:
                    return '-';
            }
            return '\0';
        }

        internal override void Paint(Graphics g)
        {
            Rectangle r = new Rectangle(0, 0, Width, Height);
            if (!GuiDraw.Image(g, bg, 0, 0))
            {
                // While editing the box is white with a blue frame, otherwise dark with the usual
                // frame.
                GuiDraw.Box(g, r, editing ? Color.White : Color.FromArgb(28, 30, 32), editing ? CalteZaColor.Blue : GuiDraw.Frame);
            }
            // The "|" acts as a cursor at the end of the typed text.
            string s = editing ? typed + "|" : DataValue.Format(MemberName, ShownValue);
            // The text is inset 2 pixels on each side.
            GuiDraw.Text(g, s, GuiDraw.Font, editing ? Color.Black : GuiDraw.TextColor, new Rectangle(2, 0, Width - 4, Height), GuiDraw.Center);
        }
    }
}
