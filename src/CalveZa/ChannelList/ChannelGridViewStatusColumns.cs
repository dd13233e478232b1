/*
 * Paints a channel's status in a grid cell as four coloured bars labelled Net, Hw, SB and Rdy, and
 * supplies the row entry objects those cells read. The status column installs the status cell as
 * its template. Paint takes the cell's Value as a ChannelGridViewStatusColumnEntry, which pulls
 * network, hardware, standby and readback figures from device objects each time it is asked. A
 * second column and entry cover AES input status, with the entry querying Controls per channel.
 * Both entries expose GetSortValue so rows can be ordered by status.
 */
using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.GUI;
using CalveZa.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;



namespace CalveZa.ChannelList
{
    class ChannelGridViewStatusCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Brushes are reused across paints: black text normally, white when the cell is selected.
        /// </summary>
        SolidBrush textBrushDefault = new SolidBrush(Color.Black);
        SolidBrush textBrushSelected = new SolidBrush(Color.White);
        /// <summary>
        /// Refreshed at the start of every Paint, so getText and getSignalColor, which read it, see
        /// the cell's current value.
        /// </summary>
        ChannelGridViewStatusColumnEntry statusEntry = null;

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            statusEntry = this.Value as ChannelGridViewStatusColumnEntry;

            // Clearing ContentForeground keeps the base class from drawing the Value's ToString
            // text ("Status"), while background, selection and border are still painted.
            paintParts &= ~(DataGridViewPaintParts.ContentForeground);
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState,
                value, formattedValue, errorText, cellStyle,
                advancedBorderStyle, paintParts);

            // The inner area is inset 3 px and split into four equal slots, each bar 2 px narrower
            // than its slot. For a 106 px cell, width is 100, slots are 25 px, and the bars are 23
            // px wide at offsets 0, 25, 50 and 75.
            int offsetX = cellBounds.Left + 3;
            int offsetY = cellBounds.Top + 3;
            int width = cellBounds.Width - 6;
            int height = cellBounds.Height - 6;
            int signalWidth = width / 4;

            for (int i = 0; i < 4; i++)
            {
                if (i == 3)
                {
                    graphics.DrawRectangle(new Pen(getSignalColor(i)), offsetX + signalWidth * i, offsetY, signalWidth - 2, height);
                    // The ready bar is an outline filled in proportion to ReadBackValue as a
                    // percentage. With 23 px bars and a value of 50, the fill is Math.Round(11.5),
                    // which is 12 px; with no entry it stays empty.
                    int readyWidth = statusEntry != null ? (int)Math.Round((signalWidth - 2) / 100.0 * statusEntry.ReadBackValue) : 0;
                    graphics.FillRectangle(new SolidBrush(getSignalColor(i)), offsetX + signalWidth * i, offsetY, readyWidth, height);
                }
                else
                {
                    graphics.FillRectangle(new SolidBrush(getSignalColor(i)), offsetX + signalWidth * i, offsetY, signalWidth - 2, height);
                }

                string text = getText(i);
                int textHeight = TextRenderer.MeasureText(text, cellStyle.Font).Height;
                SolidBrush textBrush = null;
                if (this.Selected)
                {
                    textBrush = textBrushSelected;
                }
                else
                {
                    textBrush = textBrushDefault;
                }
                // Labels are left-aligned in their slot and vertically centred by measured text
                // height.
                graphics.DrawString(text, cellStyle.Font, textBrush, offsetX + signalWidth * i, offsetY + (height - textHeight) / 2);
            }
        }

        private string getText(int index)
        {
            switch (index)
            {
                case 0:
                    return "Net";
                case 1:
                    return "Hw";
                case 2:
                    // The SB label appears only when a standby object exists. The bar itself is
                    // still drawn, in gray.
                    if (statusEntry != null && statusEntry.StandbyAvailable)
                    {
                        return "SB";
                    }
                    else
                    {
                        return "";
                    }
                case 3:
                    return "Rdy";
                default:
                    return "";
            }
        }

        private Color getSignalColor(int index)
        {
            // Gray is the fallback for a missing entry and for status ids outside 0 to 2, such as
            // the -1 that HwStatus returns without a controls object.
            Color c = CalteZaColor.Gray;
            if (statusEntry != null)
            {
                switch (index)
                {
                    case 0:
                        switch (statusEntry.NetStat)
                        {
                            case 0:
                                c = CalteZaColor.Green;
                                break;
                            case 1:
                                c = CalteZaColor.Orange;
                                break;
                            case 2:
                                c = CalteZaColor.Red;
                                break;
                        }
                        break;
                    case 1:
                        switch (statusEntry.HwStatus)
                        {
                            case 0: // No error
                                c = CalteZaColor.Green;
                                break;
                            case 1: // Device warning
                                c = CalteZaColor.Orange;
                                break;
                            case 2: // Device error
                                c = CalteZaColor.Red;
                                break;
                        }
                        break;
                    case 2:
                        if (statusEntry.IsStandby)
                        {
                            c = CalteZaColor.Red;
                        }
                        else
                        {
                            c = CalteZaColor.Gray;
                        }
                        break;
                    // The ready slot is always blue; its fill level, not its colour, carries the
                    // readback value.
                    case 3:
                        c = CalteZaColor.Blue;
                        break;
                }
            }
            return c;
        }
    }

    class ChannelGridViewInputStatusColumn : DataGridViewTextBoxColumn
    {
        public ChannelGridViewInputStatusColumn()
        {
            this.CellTemplate = new ChannelGridViewInputStatusCell();
        }
    }

    class ChannelGridViewStatusColumn : DataGridViewTextBoxColumn
    {
        public ChannelGridViewStatusColumn()
        {
            this.CellTemplate = new ChannelGridViewStatusCell();
        }
    }

    /// <summary>
    /// Entry of a channel grid view row
    /// </summary>
    class ChannelGridViewInputStatusColumnEntry
    {
        private Controls controls;
        private int channel;

        public ChannelGridViewInputStatusColumnEntry(Controls controls, int channel)
        {
            this.controls = controls;
            this.channel = channel;
        }

        public override string ToString()
        {
            return "Status";
        }

        /// <summary>
        /// Negating the status means an ascending sort puts higher AES status values first. A
        /// missing controls object (-1) gives 1 and sorts last.
        /// </summary>
        public int GetSortValue()
        {
            return GetAesStatus() * -1;
        }

        /// <summary>
        /// Gets the current aes status. 0 = no aes source selected. 1 no aes input signal. 2 = lock, 3 = lost lock
        /// </summary>
        public int GetAesStatus()
        {
            if (controls != null)
            {
                return controls.GetAesStatus(channel);
            }
            return -1;
        }
    }

    /// <summary>
    /// Entry of a channel grid view row
    /// </summary>
    class ChannelGridViewStatusColumnEntry
    {
        /// <summary>
        /// Declared as DataType, but HwStatus casts it to Controls, so a non-null value must be a
        /// Controls instance or the cast throws.
        /// </summary>
        private DataType controls;
        private Standby standby;
        private ComDeviceStatus deviceStat;
        private ReadbackStatus rbStatus;
        private int channel;

        public ChannelGridViewStatusColumnEntry(DataType controls, ComDeviceStatus deviceStat, Standby standby, ReadbackStatus rbStatus, int channel)
        {
            this.controls = controls;
            this.deviceStat = deviceStat;
            this.standby = standby;
            this.rbStatus = rbStatus;
            this.channel = channel;
        }

        /// <summary>
        /// False when no standby object was supplied.
        /// </summary>
        public bool IsStandby {
            get {
                return standby != null && standby.IsStandby;
            }
        }

        public bool StandbyAvailable
        {
            get
            {
                if (standby != null)
                {
                    return true;
                }
                return false;
            }
        }

        public int HwStatus
        {
            get
            {
                if (controls != null)
                {
                    return ((Controls)controls).GetStatusId();
                }
                return -1;
            }
        }

        public int NetStat
        {
            // deviceStat and rbStatus are used without null checks, so the constructor must
            // receive both.
            get
            {
                return deviceStat.GetStatusId();
            }
        }

        public int ReadBackValue
        {
            get
            {
                return rbStatus.GetChannelValue(channel);
            }
        }

        public override string ToString()
        {
            return "Status";
        }

        /// <summary>
        /// Lower is healthier. NetStat 0, HwStatus 0 and readback 100 give 0, while NetStat 2,
        /// HwStatus 2 and readback 0 give 104, so an ascending sort lists fully read, error-free
        /// channels first.
        /// </summary>
        public int GetSortValue()
        {
            return NetStat + HwStatus + (100 - ReadBackValue);
        }
    }

}
