using System.Drawing;

namespace Calderix.GUI
{
    /// <summary>
    /// A picture at its own size (a blank placeholder leaves its place empty).
    /// </summary>
    public class GuiImage : GuiElementBase
    {
        private Image img;

        public GuiImage(Image img)
        {
            this.img = img;
            SizeFrom(img, 0, 0);
        }

        internal override bool TakesMouse
        {
            get { return false; }
        }

        internal override void Paint(Graphics g)
        {
            GuiDraw.Image(g, img, 0, 0);
        }
    }
}
