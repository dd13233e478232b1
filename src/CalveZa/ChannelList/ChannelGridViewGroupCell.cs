/*
 * Paints a channel group cell as a coloured box with the group's name centred inside, trimmed with
 * an ellipsis when it is too wide. An active group gets a solid fill, and an inactive one gets an
 * outline with a dotted pattern. With no group value the cell shows a solid gray box labelled "-".
 */
using Calderix.Communication.Types;
using Calderix.GUI;
using System.Drawing;
using System.Windows.Forms;

namespace CalveZa.ChannelList
{
    class ChannelGridViewGroupCell : DataGridViewTextBoxCell
    {
        private SolidBrush textBrushDefault = new SolidBrush(Color.Black);
        private SolidBrush textBrushSelected = new SolidBrush(Color.White);

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
        DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
        DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
        DataGridViewPaintParts paintParts)
        {
            ChannelViewGroup group = this.Value as ChannelViewGroup;


            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState,
            value, formattedValue, errorText, cellStyle,
            advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);

            int pos_x = cellBounds.Left + 3;
            int pos_y = cellBounds.Top + 3;
            int width = cellBounds.Width - 6;
            int height = cellBounds.Height - 6;

            Color color = CalteZaColor.Gray;
            bool isExpanded = true;
            string text = "-";

            if (group != null)
            {
                color = group.Color;
                text = group.ToString();
                isExpanded = group.Active;
            }

            int text_width = TextRenderer.MeasureText(text, cellStyle.Font).Width;
            int text_height = TextRenderer.MeasureText(text, cellStyle.Font).Height;
            bool changed = false;

            
            // The first check uses the full text without an ellipsis, so a label that already fits
            // is never shortened. Once trimming starts, every measurement includes "…". Trimming
            // stops at one character even if that still overflows.
            while (text_width + 6 > width)
            {
                if (text.Length <= 1)
                {
                    break;
                }
                text = text.Substring(0, text.Length - 1);
                // If "Subwoofers" is too wide, characters drop from the end until something like
                // "Subwo…" fits with 6 pixels to spare. text_width then already includes the
                // ellipsis, which the centring below relies on.
                text_width = TextRenderer.MeasureText(text + "…", cellStyle.Font).Width;
                changed = true;
            }

            // The ellipsis is appended only after the loop, so the drawn string matches the width
            // last measured.
            if (changed)
            {
                text = text + "…";
            }
            SolidBrush currentTextBrush;
            if (isExpanded)
            {
                graphics.FillRectangle(new SolidBrush(color), pos_x, pos_y, width, height);
            }
            else
            {
                graphics.DrawRectangle(new Pen(new SolidBrush(color)), pos_x, pos_y, width, height);
                // For inactive groups, a 5-by-5 white tile with two pixels in the group colour at
                // (1,1) and (3,3) is repeated across the box by the TextureBrush. This gives a
                // sparse dot pattern inside the outline.
                Bitmap hatchBitmap = new Bitmap(5, 5);
                Graphics whiteGraphics = System.Drawing.Graphics.FromImage(hatchBitmap);
                whiteGraphics.Clear(Color.White);
                whiteGraphics.Flush();
                hatchBitmap.SetPixel(1, 1, color);
                hatchBitmap.SetPixel(3, 3, color);
                graphics.FillRectangle(new TextureBrush(hatchBitmap), pos_x, pos_y, width, height);
            }
            if (this.Selected)
            {
                currentTextBrush = textBrushSelected;
            }
            else
            {
                currentTextBrush = textBrushDefault;
            }
            graphics.DrawString(text, cellStyle.Font, currentTextBrush,
                 pos_x + (width - text_width) / 2, pos_y + (height - text_height) / 2);

        }



    }
}
