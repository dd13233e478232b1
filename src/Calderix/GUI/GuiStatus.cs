/*
 * Draws a lamp, either a given image or a drawn LED, followed by the element's text, with the lamp
 * lit according to connected data. On walks the connected data in order and stops at the first one
 * that decides: device controls give the amplifier-status entry at functionId, and any other datum
 * counts once a bool can be read from the member DataValue resolves for it. Paint reads On once,
 * chooses the matching image and shifts the text to the right of whatever lamp was drawn.
 */
using System.Drawing;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// An on/off lamp with a text. Bound to the device controls it shows whether amplifier channel
    /// functionId (counted from 0) works; bound to other data the first switch it has (On,
    /// standby, lock).
    /// </summary>
    public class GuiStatus : GuiElementBase
    {
        private Image imgOff;
        private Image imgOn;
        private int functionId;

        public GuiStatus(Image imgOff, Image imgOn, int functionId)
        {
            this.imgOff = imgOff;
            this.imgOn = imgOn;
            this.functionId = functionId;
            SizeFrom(imgOff ?? imgOn, 14, 14);
        }

        protected override bool Accepts(DataType data)
        {
            return data is Controls || DataValue.Resolve(data, null, true) != null;
        }

        internal override bool TakesMouse
        {
            get { return false; }
        }

        internal bool On
        {
            get
            {
                foreach (DataType d in ConnectedDataList)
                {
                    Controls c = d as Controls;
                    if (c != null)
                    {
                        bool[] amps = c.AmpStatArray;
                        // A missing array or an out-of-range functionId shows the lamp off instead
                        // of throwing; for example, functionId 3 with two amplifiers gives false.
                        return amps != null && functionId >= 0 && functionId < amps.Length && amps[functionId];
                    }
                    bool on;
                    // A datum that is neither controls nor readable as a bool is skipped, so a
                    // later datum can still decide.
                    if (DataValue.TryGetBool(d, DataValue.Resolve(d, null, true), out on))
                    {
                        return on;
                    }
                }
                return false;
            }
        }

        internal override void Paint(Graphics g)
        {
            bool on = On;
            // lamp is the lamp width used to place the text; for the drawn LED it is the square
            // side, taken from the element height.
            int lamp = Height;
            if (!GuiDraw.Image(g, on ? imgOn : imgOff, 0, 0))
            {
                // The LED is inset by 1 pixel and shrunk by 3, so a 14-pixel-high element gets an
                // 11 by 11 LED at (1,1).
                GuiDraw.Led(g, new Rectangle(1, 1, lamp - 3, lamp - 3), on ? CalteZaColor.Green : Color.FromArgb(40, 40, 40));
            }
            else
            {
                // With an image drawn, the text instead starts 3 pixels after that image's width.
                lamp = (on ? imgOn : imgOff).Width;
            }
            GuiDraw.Text(g, Text, GuiDraw.Font, GuiDraw.TextColor, new Rectangle(lamp + 3, 0, 150, Height), GuiDraw.Left);
        }
    }
}
