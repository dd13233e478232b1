using System.Drawing;

namespace Calderix.GUI
{
    /// <summary>
    /// One image of a level meter and the level (dB) from which it is shown.
    /// </summary>
    public class GuiLedBarImage
    {
        private Image img;
        private int level;

        public GuiLedBarImage(Image img, int n)
        {
            this.img = img;
            this.level = n;
        }

        public Image Image
        {
            get { return img; }
        }

        public int Level
        {
            get { return level; }
        }
    }
}
