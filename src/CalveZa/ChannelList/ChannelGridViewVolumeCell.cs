/*
 * Draws a channel's Volume object in a grid cell as an On/Off box, an optional inversion marker
 * and a right-aligned gain in dB. The Volume column installs this cell as its template. Paint
 * reads the cell's Value as a Volume and draws only the background when the value is anything
 * else.
 */
using Calderix.Communication.Types;
using Calderix.GUI;
using CalveZa.Properties;
using System.Drawing;
using System.Windows.Forms;


namespace CalveZa.ChannelList
{
    class ChannelGridViewVolumeCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// A single brush whose colour is reset on each Paint to the style's selection or normal
        /// fore colour.
        /// </summary>
        SolidBrush textBrush = new SolidBrush(Color.Black);

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {

            Volume eq = this.Value as Volume;
            
            // Suppresses the base class's own text so that only the custom drawing below appears
            // over the background.
            paintParts &= ~(DataGridViewPaintParts.ContentForeground);
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState,
                value, formattedValue, errorText, cellStyle,
                advancedBorderStyle, paintParts);
            if (eq == null)
            {
                return;
            }

            int offsetX = cellBounds.Left + 3;
            int offsetY = cellBounds.Top + 3;
            int width = cellBounds.Width - 6;
            int height = cellBounds.Height - 6;

            string gainString;
            string onString;
            Color onColor = CalteZaColor.Gray;

            if (this.Selected)
                textBrush.Color = cellStyle.SelectionForeColor;
            else
                textBrush.Color = cellStyle.ForeColor;

            /* show gain on right */
            if (eq.Gain > 0)
            {
                // Positive gains get an explicit plus sign: 3.5 gives "+3.5 dB", 0 gives "0.0 dB"
                // and -6 gives "-6.0 dB".
                gainString = string.Format("+{0:0.0} dB", eq.Gain);
            }
            else
            {
                gainString = string.Format("{0:0.0} dB", eq.Gain);
            }

            /* show on/off on left */
            if (eq.On)
            {
                onString = "On";
                // Only "On" gets green; "Off" keeps the gray set above.
                onColor = CalteZaColor.Green;
            }
            else
            {
                onString = "Off";
            }


            // The box is 20 px wide unless the label is wider, in which case it becomes the label
            // width plus 2. A 24 px "Off", for example, makes a 26 px box.
            int deviceInvWidth = 20;
            int onWidth = TextRenderer.MeasureText(onString, cellStyle.Font).Width;
            int onHeight = TextRenderer.MeasureText(onString, cellStyle.Font).Height;
            if (deviceInvWidth < onWidth)
            {
                deviceInvWidth = onWidth + 2;
            }

            graphics.FillRectangle(new SolidBrush(onColor), offsetX, offsetY, deviceInvWidth, height);

            if (eq.Inv)
            {
                // The inversion mark is a 3 px red strip placed 2 px to the right of the box.
                graphics.FillRectangle(new SolidBrush(CalteZaColor.Red), offsetX + deviceInvWidth + 2, offsetY, 3, height);
            }
            graphics.DrawString(onString, cellStyle.Font, textBrush, offsetX + (deviceInvWidth - onWidth) / 2, offsetY + (height - onHeight) / 2);


            int gainWidth = TextRenderer.MeasureText(gainString, cellStyle.Font).Width;
            int gainHeight = TextRenderer.MeasureText(gainString, cellStyle.Font).Height;
            // The gain text is right-aligned by placing its start at the inner width minus its
            // measured width.
            graphics.DrawString(gainString, cellStyle.Font, textBrush, offsetX + (width - gainWidth), offsetY + (height - gainHeight) / 2);

            
        }
    }

    class ChannelGridViewVolumeColumn : DataGridViewTextBoxColumn
    {
        public ChannelGridViewVolumeColumn()
        {
            this.CellTemplate = new ChannelGridViewVolumeCell();
        }
    }

}
