using System;
using System.Collections.Generic;
using System.Drawing;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// A level meter for entry signalIndex of the device's Signals: it shows the image of the
    /// highest threshold the level has reached (e.g. thresholds -20 and -10 and level -15 show the
    /// -20 image). Without art it fills a bar from -60 to +12 dB, green, orange from -10 dB and
    /// red above 0 dB.
    /// </summary>
    public class GuiLedBar : GuiElementBase
    {
        private const double Bottom = -60;
        private const double Top = 12;
        private Image background;
        private List<GuiLedBarImage> images;
        private int signalIndex;

        public GuiLedBar(Image background, List<GuiLedBarImage> imgList, int signalIndex)
        {
            this.background = background;
            this.images = imgList != null ? new List<GuiLedBarImage>(imgList) : new List<GuiLedBarImage>();
            this.images.Sort(delegate (GuiLedBarImage a, GuiLedBarImage b) { return a.Level.CompareTo(b.Level); });
            this.signalIndex = signalIndex;
            Image size = background;
            if (size == null && images.Count > 0)
            {
                size = images[0].Image;
            }
            SizeFrom(size, 12, 60);
        }

        public void ConnectData(Signals signals)
        {
            base.ConnectData(signals);
        }

        protected override bool Accepts(DataType data)
        {
            return data is Signals;
        }

        internal override bool TakesMouse
        {
            get { return false; }
        }

        /// <summary>
        /// The level shown, -100 without a reading.
        /// </summary>
        internal int Level
        {
            get
            {
                foreach (DataType d in ConnectedDataList)
                {
                    int[] a = ((Signals)d).SignalArray;
                    if (a != null && signalIndex >= 0 && signalIndex < a.Length)
                    {
                        return a[signalIndex];
                    }
                }
                return -100;
            }
        }

        internal override void Paint(Graphics g)
        {
            int level = Level;
            GuiLedBarImage shown = null;
            foreach (GuiLedBarImage i in images)
            {
                if (level >= i.Level)
                {
                    shown = i;
                }
            }
            bool art = GuiDraw.Image(g, background, 0, 0);
            if (shown != null && GuiDraw.Image(g, shown.Image, 0, 0))
            {
                return;
            }
            if (!art)
            {
                GuiDraw.Box(g, new Rectangle(0, 0, Width, Height), Color.FromArgb(20, 20, 20), GuiDraw.Frame);
            }
            double t = Math.Max(0, Math.Min(1, (level - Bottom) / (Top - Bottom)));
            Color c = level > 0 ? CalteZaColor.Red : (level >= -10 ? CalteZaColor.Orange : CalteZaColor.Green);
            using (Brush b = new SolidBrush(c))
            {
                if (Width > Height)
                {
                    g.FillRectangle(b, 1, 1, (int)((Width - 2) * t), Height - 2);
                }
                else
                {
                    int h = (int)((Height - 2) * t);
                    g.FillRectangle(b, 1, Height - 1 - h, Width - 2, h);
                }
            }
        }
    }
}
