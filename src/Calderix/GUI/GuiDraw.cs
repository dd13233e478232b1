/*
 * Holds the shared fonts, colours and string formats as static readonly fields made once, plus
 * small drawing helpers. Each helper makes and disposes its own brushes and pens. Image reports
 * whether it drew anything, so callers can fall back to Button, Box or Led.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// Shared fonts, colours and drawing steps of the elements. Skin images are drawn when they
    /// carry art; for a blank placeholder the elements draw frames and states with these.
    /// </summary>
    internal static class GuiDraw
    {
        public static readonly Font Font = new Font(FontFamily.GenericSansSerif, 7.5f);
        public static readonly Font BoldFont = new Font(FontFamily.GenericSansSerif, 7.5f, FontStyle.Bold);
        public static readonly Font TinyFont = new Font(FontFamily.GenericSansSerif, 6.0f);
        public static readonly Color Back = Color.FromArgb(52, 54, 58);
        public static readonly Color WindowBack = Color.FromArgb(72, 75, 80);
        public static readonly Color TitleBack = Color.FromArgb(38, 40, 44);
        public static readonly Color Frame = Color.FromArgb(140, 144, 150);
        public static readonly Color Face = Color.FromArgb(96, 100, 106);
        public static readonly Color FaceLight = Color.FromArgb(130, 134, 140);
        public static readonly Color TextColor = Color.FromArgb(230, 230, 230);
        public static readonly Color Marked = Color.FromArgb(255, 200, 40);

        /// <summary>
        /// Centred on both axes on a single line, with an ellipsis when the text is too long.
        /// </summary>
        public static readonly StringFormat Center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
        /// <summary>
        /// Like Center, but aligned to the left edge.
        /// </summary>
        public static readonly StringFormat Left = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };

        /// <summary>
        /// Draws the image if it has art; returns false for a blank one.
        /// </summary>
        public static bool Image(Graphics g, Image img, int x, int y)
        {
            if (GfxLoader.IsBlank(img))
            {
                return false;
            }
            // Width and Height are passed so the image is drawn at its pixel size.
            g.DrawImage(img, x, y, img.Width, img.Height);
            return true;
        }

        /// <summary>
        /// A raised (or, pressed, sunken) face with a frame, filled with fill when given.
        /// </summary>
        public static void Button(Graphics g, Rectangle r, bool pressed, Color? fill)
        {
            // Rectangles one pixel or less wide or high are skipped.
            if (r.Width <= 1 || r.Height <= 1)
            {
                return;
            }
            // Without a fill, a pressed face uses Face and a raised face uses FaceLight.
            using (Brush b = new SolidBrush(fill ?? (pressed ? Face : FaceLight)))
            {
                g.FillRectangle(b, r);
            }
            // The pen colours swap when pressed: the top and left edges turn dark and the bottom
            // and right edges light, so the face looks sunken.
            using (Pen light = new Pen(pressed ? Color.FromArgb(40, 40, 40) : Color.FromArgb(190, 190, 190)))
            using (Pen dark = new Pen(pressed ? Color.FromArgb(190, 190, 190) : Color.FromArgb(30, 30, 30)))
            {
                // Right and Bottom lie one past the last pixel, hence the - 1.
                g.DrawLine(light, r.Left, r.Top, r.Right - 1, r.Top);
                g.DrawLine(light, r.Left, r.Top, r.Left, r.Bottom - 1);
                g.DrawLine(dark, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
                g.DrawLine(dark, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
            }
        }

        public static void Text(Graphics g, string s, Font font, Color color, Rectangle r, StringFormat format)
        {
            // Null or empty text, or an empty box, draws nothing.
            if (string.IsNullOrEmpty(s) || r.Width <= 0 || r.Height <= 0)
            {
                return;
            }
            using (Brush b = new SolidBrush(color))
            {
                g.DrawString(s, font, b, r, format);
            }
        }

        public static void Box(Graphics g, Rectangle r, Color back, Color frame)
        {
            using (Brush b = new SolidBrush(back))
            {
                g.FillRectangle(b, r);
            }
            using (Pen p = new Pen(frame))
            {
                // DrawRectangle covers width + 1 pixels, so Width - 1 keeps the outline inside r.
                g.DrawRectangle(p, r.X, r.Y, r.Width - 1, r.Height - 1);
            }
        }

        public static void Led(Graphics g, Rectangle r, Color color)
        {
            SmoothingMode old = g.SmoothingMode;
            // Anti-aliasing smooths the round edge; the caller's mode is restored at the end.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Brush b = new SolidBrush(color))
            {
                g.FillEllipse(b, r);
            }
            using (Pen p = new Pen(Color.FromArgb(30, 30, 30)))
            {
                g.DrawEllipse(p, r);
            }
            g.SmoothingMode = old;
        }
    }
}
