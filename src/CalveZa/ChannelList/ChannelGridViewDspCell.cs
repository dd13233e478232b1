/*
 * Shows which DSP blocks of a channel are switched on. An entry object scans a list of DataType
 * items for enabled filters, crossovers, delays and dynamics. A grid cell then paints four
 * labelled segments, green when the matching block is on and gray otherwise. The cell reads the
 * entry from its Value during each paint and keeps it in a field that the colour lookup uses in
 * the same call.
 */
using Calderix.Communication.Types;
using Calderix.Firmware;
using Calderix.GUI;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveZa.ChannelList
{
    /// <summary>
    /// Holds a reference to the caller's list, so every query sees the On states of whatever items
    /// that list holds at the time of the call.
    /// </summary>
    class ChannelGridViewDspFunctionEntry
    {
        private List<DataType> data;

        public ChannelGridViewDspFunctionEntry(List<DataType> data)
        {
            this.data = data;
        }

        /// <summary>
        /// Walks the list and returns true at the first Filter whose On is true; an empty list
        /// gives false, and the other Is...On checks work the same way for their own types.
        /// </summary>
        public bool IsEqOn()
        {
            foreach (DataType t in this.data)
            {
                if ((t is Filter) && (((Filter)t).On == true))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsXoverOn()
        {
            foreach (DataType t in this.data)
            {
                if ((t is Xover) && (((Xover)t).On == true))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsDelayOn()
        {
            foreach (DataType t in this.data)
            {
                if ((t is SystemDelay) && (((SystemDelay)t).On == true))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both Dynamic and Gate items count, so a channel with only a gate enabled still shows the
        /// dynamics segment as on.
        /// </summary>
        public bool IsDynamicOn()
        {
            foreach (DataType t in this.data)
            {
                if ((t is Dynamic) && (((Dynamic)t).On == true))
                {
                    return true;
                }
                if ((t is Gate) && (((Gate)t).On == true))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts enabled function groups, giving 0 to 4. For example, EQ and delay on with
        /// crossover and dynamics off gives 2. Each check rescans the list, so this makes four
        /// passes.
        /// </summary>
        public int GetSortValue()
        {
            int x = 0;
            if (IsEqOn())
            {
                x++;
            }
            if (IsXoverOn())
            {
                x++;
            }
            if (IsDelayOn())
            {
                x++;
            }
            if (IsDynamicOn())
            {
                x++;
            }
            return x;
        }

        /// <summary>
        /// Returns the same label whatever the list contains.
        /// </summary>
        public override string ToString()
        {
            return "DSP Functions";
        }
    }

    class ChannelGridViewDspCell : DataGridViewTextBoxCell
    {

        private SolidBrush textBrushDefault = new SolidBrush(Color.Black);
        private SolidBrush textBrushSelected = new SolidBrush(Color.White);

        /// <summary>
        /// Assigned at the start of every Paint call and read by getSignalColor, so it must be set
        /// before the segment loop runs.
        /// </summary>
        private ChannelGridViewDspFunctionEntry dspFunctions;

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
        DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
        DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
        DataGridViewPaintParts paintParts)
        {

            this.dspFunctions = this.Value as ChannelGridViewDspFunctionEntry;


            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState,
            value, formattedValue, errorText, cellStyle,
            advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);

            int pos_x = cellBounds.Left + 3;
            int pos_y = cellBounds.Top + 3;
            int width = cellBounds.Width - 6;
            int height = cellBounds.Height - 6;

            // Segment order is EQ, Dyn, Xo, Dly. getText and getSignalColor both key on this
            // index, so reordering one requires the other to match.
            int num_dsp_functions = 4;
            int cell_width = width / num_dsp_functions;

            for (int i = 0; i < num_dsp_functions; i++)
            {

                // draw one cell
                graphics.FillRectangle(new SolidBrush(getSignalColor(i)), pos_x + (cell_width * i), pos_y, cell_width - 2, height);

                // The label starts at the segment's left edge and is centred vertically using the
                // measured font height.
                string cell_text = getText(i);
                int text_height = TextRenderer.MeasureText(cell_text, cellStyle.Font).Height;

                SolidBrush currentTextBrush;
                // Text is white on selected rows and black otherwise.
                if (this.Selected)
                {
                    currentTextBrush = textBrushSelected;
                }
                else
                {
                    currentTextBrush = textBrushDefault;
                }
                graphics.DrawString(cell_text, cellStyle.Font, currentTextBrush,
                     pos_x + (cell_width * i), pos_y + (height - text_height) / 2);
            }

        }

        private string getText(int index)
        {
            switch (index)
            {
                case 0:
                    return "EQ";
                case 1:
                    return "Dyn";
                case 2:
                    return "Xo";
                case 3:
                    return "Dly";
            }
            return "";
        }

        private Color getSignalColor(int index)
        {
            Color c = CalteZaColor.Gray;
            // With no entry, every segment stays gray.
            if (this.dspFunctions == null)
            {
                return c;
            }
            // Index 1 maps to dynamics and index 2 to crossover, which differs from the order of
            // checks in GetSortValue. Any other index returns gray.
            switch (index)
            {
                case 0:
                    if (this.dspFunctions.IsEqOn() == true)
                    {
                        c = CalteZaColor.Green;
                    }
                    break;
                case 1:
                    if (this.dspFunctions.IsDynamicOn() == true)
                    {
                        c = CalteZaColor.Green;
                    }
                    break;
                case 2:
                    if (this.dspFunctions.IsXoverOn() == true)
                    {
                        c = CalteZaColor.Green;
                    }
                    break;
                case 3:
                    if (this.dspFunctions.IsDelayOn() == true)
                    {
                        c = CalteZaColor.Green;
                    }
                    break;
            }
            return c;
        }
    }
}
