/*
 * Draws a frame that ignores the mouse: its image stretched to the current size when it has art,
 * otherwise one-pixel dark top and left edges and light right and bottom edges, which look sunken.
 */
using System.Drawing;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// A sunken frame grouping controls; its image, if it has art, is stretched over the frame.
    /// </summary>
    public class GuiBevel : GuiElementBase
    {
        private Image img;

        public GuiBevel(Image img, int x, int y, int width, int height)
        {
            this.img = img;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        internal override bool TakesMouse
        {
            // With false here the panel does not pass clicks to the frame.
            get { return false; }
        }

        internal override void Paint(Graphics g)
        {
            // Nothing is drawn when the frame is one pixel wide or high.
            if (Width <= 1 || Height <= 1)
            {
                return;
            }
            if (!GfxLoader.IsBlank(img))
            {
                // Drawn at the frame's size, not the image's own size.
                g.DrawImage(img, 0, 0, Width, Height);
                return;
            }
            using (Pen dark = new Pen(Color.FromArgb(35, 35, 35)))
            using (Pen light = new Pen(Color.FromArgb(120, 124, 130)))
            {
                // Width - 1 and Height - 1 are the last pixel column and row inside the frame.
                g.DrawLine(dark, 0, 0, Width - 1, 0);
                g.DrawLine(dark, 0, 0, 0, Height - 1);
                g.DrawLine(light, Width - 1, 0, Width - 1, Height - 1);
                g.DrawLine(light, 0, Height - 1, Width - 1, Height - 1);
            }
        }
    }
}
