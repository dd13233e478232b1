/*
 * Paints an input status cell as a single segment labelled "AES" whose colour shows the AES lock
 * state read from a ChannelGridViewInputStatusColumnEntry value. It is green when locked, red when
 * not locked, and gray for any other state or when no entry is set.
 */
using Calderix.Firmware.InputStatus;
using Calderix.GUI;
using System.Drawing;
using System.Windows.Forms;

namespace CalveZa.ChannelList
{
    class ChannelGridViewInputStatusCell : DataGridViewTextBoxCell
    {

        private SolidBrush textBrushDefault = new SolidBrush(Color.Black);
        private SolidBrush textBrushSelected = new SolidBrush(Color.White);

        /// <summary>
        /// Refreshed from Value at the start of every Paint and read by getSignalColor during the
        /// same call.
        /// </summary>
        private ChannelGridViewInputStatusColumnEntry statusEntry;

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
        DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
        DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
        DataGridViewPaintParts paintParts)
        {

            this.statusEntry = this.Value as ChannelGridViewInputStatusColumnEntry;

            // ContentForeground is masked out, so the base class paints only background, borders
            // and selection, not the value's text.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState,
            value, formattedValue, errorText, cellStyle,
            advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);


            int pos_x = cellBounds.Left + 3;
            int pos_y = cellBounds.Top + 3;
            int width = cellBounds.Width - 6;
            int height = cellBounds.Height - 6;

            // With one status, the segment spans the full inner width less a 2-pixel gap. Raising
            // num_status needs matching cases in getText and getSignalColor, which return "" and
            // gray for any other index.
            int num_status = 1;
            int cell_width = width / num_status;

            for (int i = 0; i < num_status; i++)
            {

                // draw one cell
                graphics.FillRectangle(new SolidBrush(getSignalColor(i)), pos_x + (cell_width * i), pos_y, cell_width - 2, height);

                string cell_text = getText(i);
                int text_width = TextRenderer.MeasureText(cell_text, cellStyle.Font).Width;
                int text_height = TextRenderer.MeasureText(cell_text, cellStyle.Font).Height;

                SolidBrush currentTextBrush;
                if (this.Selected)
                {
                    currentTextBrush = textBrushSelected;
                }
                else
                {
                    currentTextBrush = textBrushDefault;
                }
                // The label is centred both horizontally and vertically inside its segment using
                // the measured text size.
                graphics.DrawString(cell_text, cellStyle.Font, currentTextBrush,
                     pos_x + (cell_width * i) + (cell_width - text_width) / 2, pos_y + (height - text_height) / 2);
            }

        }

        private string getText(int index)
        {
            if (index == 0)
            {
                return "AES";
            }
            return "";
        }

        private Color getSignalColor(int index)
        {
            Color c = CalteZaColor.Gray;


            if (this.statusEntry != null)
            {
                if (index == 0)
                {
                    // GetAesStatus can be called twice, once for each comparison.
                    if (this.statusEntry.GetAesStatus() == AESStatus.AESLocked)
                    {
                        c = CalteZaColor.Green;
                    }
                    else if (this.statusEntry.GetAesStatus() == AESStatus.AESNonLocked)
                    {
                        c = CalteZaColor.Red;
                    }
                }
            }
            return c;
        }
    }
}
