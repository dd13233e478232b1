/*
 * Three text-box column types each install a custom cell as their CellTemplate, so every row the
 * grid creates in that column paints through the matching cell class. The signal cell shown here
 * draws an eight-segment level meter in place of text.
 */
using Calderix.GUI;
using System.Drawing;
using System.Windows.Forms;

namespace CalveZa.ChannelList
{
    class ChannelGridViewGroupColumn : DataGridViewTextBoxColumn
    {
        public ChannelGridViewGroupColumn()
        {
            this.CellTemplate = new ChannelGridViewGroupCell();
        }
    }

    class ChannelGridViewDspColumn : DataGridViewTextBoxColumn
    {
        public ChannelGridViewDspColumn()
        {
            this.CellTemplate = new ChannelGridViewDspCell();
        }
    }

    class ChannelGridViewSignalColumn : DataGridViewTextBoxColumn
    {
        public ChannelGridViewSignalColumn()
        {
            this.CellTemplate = new ChannelGridViewSignalCell();
        }
    }
	
    class ChannelGridViewSignalCell : DataGridViewTextBoxCell
    {

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
        DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
        DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
        DataGridViewPaintParts paintParts)
        {

            // Any value that is not a ChannelGridViewSignalColumnEntry, including null, leaves the
            // level at -130. That is below every threshold, so all segments are drawn unlit.
            ChannelGridViewSignalColumnEntry signalColumnEntry = this.Value as ChannelGridViewSignalColumnEntry;

            // The base class paints background, borders and selection, but ContentForeground is
            // masked out so the value's own text never appears under the meter.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState,
            value, formattedValue, errorText, cellStyle,
            advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);

            int pos_x = cellBounds.Left + 3;
            int pos_y = cellBounds.Top + 3;
            int width = cellBounds.Width - 6;
            int height = cellBounds.Height - 6;

            int value_level = -130;
            if (signalColumnEntry != null)
            {
                value_level = signalColumnEntry.GetSignalValue();
            }

            int[] levels = new int[] { -50, -30, -20, -10, -3, 0, 6, 12 };
            int num_levels = levels.Length;
            // Integer division: a 100-pixel inner width gives 12 pixels per segment, and each
            // segment is drawn 2 pixels narrower to leave a gap.
            int cell_width = width / num_levels;

            for (int i = 0; i < num_levels; i++)
            {
                // The comparison is strict: a level of -15 lights only the -50, -30 and -20
                // segments, since -10 is not below -15.
                if (levels[i] < value_level)
                {
                    // cell is activated
                    graphics.FillRectangle(new SolidBrush(getSignalColor(i)), pos_x + (cell_width * i), pos_y, cell_width - 2, height);
                }
                else
                {
                    // cell is not yet activated
                    graphics.DrawRectangle(new Pen(getSignalColor(i)), pos_x + (cell_width * i), pos_y, cell_width - 2, height);
                }
            }
        }

        private Color getSignalColor(int index)
        {
            // Segments 0 to 4 are green, 5 and 6 are orange, and segment 7, with threshold 12, is
            // red.
            if (index > 6)
            {
                return CalteZaColor.Red;
            }
            else if (index > 4)
            {
                return CalteZaColor.Orange;
            }
            else
            {
                return CalteZaColor.Green;
            }
        }

    }
}
