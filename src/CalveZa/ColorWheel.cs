/*
 * A Windows Forms panel draws a circle split into equal pie slices, one per color passed to
 * SetColors, and reports the color under the mouse through ColorSelected. A mouse press renders
 * the wheel without anti-aliasing into an offscreen bitmap and reads the pressed pixel. Dragging
 * while pressed keeps sampling that same bitmap. Events fire only for colors whose ARGB value is
 * nonzero, so the transparent corners outside the circle select nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CalveZa
{
    class ColorWheel : Panel
    {
        private Color[] colors;
        /// <summary>
        /// An ARGB value of 0 stands for no selection, and emitColorSelected never reports it.
        /// </summary>
        private Color selectedColor = Color.FromArgb(0);
        private bool mouseDown;
        Bitmap bitmap;

        public ColorWheel()
        {
            DoubleBuffered = true;
        }

        public void SetColors(Color[] colors)
        {
            this.colors = colors;
            Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (colors != null)
            {
                drawWheel(e.Graphics, SmoothingMode.AntiAlias);
            }
        }

        private void drawWheel(Graphics g, SmoothingMode smoothingMode)
        {
            g.SmoothingMode = smoothingMode;

            // Each slice spans 360/n degrees; with 4 colors, dw is 90.
            float dw = (float)(360.0 / colors.Length);

            int diam;
            if (Width < Height)
            {
                diam = Width;
            }
            else
            {
                diam = Height;
            }

            float x = (Width - diam) / 2;
            float y = (Height - diam) / 2;
            // Starting half a slice before 0 degrees centers the first color on the rightward
            // axis: with 90-degree slices it covers -45 to 45.
            float starta = (float)(- (dw / 2));

            foreach (Color color in colors)
            {
                g.FillPie(new SolidBrush(color), x, y, diam, diam, starta, dw);
                starta += dw;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            Refresh();
        }

        public event ColorWheelEventHandler ColorSelected;

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            mouseDown = false;
        }    

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (colors != null)
            {
                bitmap = new Bitmap(Width, Height);
                // Turning smoothing off keeps slice edges from blending, so a sampled pixel
                // matches one of the given colors exactly.
                drawWheel(Graphics.FromImage(bitmap), SmoothingMode.None);

                Color color = bitmap.GetPixel(e.X, e.Y);

                this.selectedColor = color;
                emitColorSelected();
                mouseDown = true;
            }
        }

        protected void emitColorSelected()
        {
            if (selectedColor.ToArgb() != 0 && ColorSelected != null)
            {
                ColorSelected(this, new ColorWheelEventArgs(selectedColor));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // The bitmap sampled here is the one built on mouse down, and the bounds check keeps
            // GetPixel inside it.
            if (mouseDown && (e.X < Width && e.X > 0 && e.Y < Height && e.Y > 0))
            {
                Color color = bitmap.GetPixel(e.X, e.Y);

                if (color != selectedColor)
                {
                    this.selectedColor = color;
                    emitColorSelected();
                }
            }
        }
    }

    public class ColorWheelEventArgs : EventArgs
    {
        private Color color;

        public ColorWheelEventArgs(Color color)
        {
            this.color = color;
        }

        public Color Color
        {
            get { return color; }
        }
    }
}
