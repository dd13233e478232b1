using System;
using System.Drawing;
using System.Globalization;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// A text. Bound to a name (channel name, alias, preset name) it shows the name; bound to the
    /// device controls it shows the supply voltage (Voltage), the state of input contact number
    /// index (InputContact) or the temperature, after its own text; bound to the operating time it
    /// shows that.
    /// </summary>
    public class GuiText : GuiElementBase
    {
        private GuiTextType textType = GuiTextType.None;
        private int index;

        public GuiText(string txt)
        {
            text = txt ?? "";
            width = 100;
            height = 14;
        }

        public GuiTextType TextType
        {
            get { return textType; }
            set { textType = value; Invalidate(); }
        }

        /// <summary>
        /// The input contact (from 1) an InputContact text shows.
        /// </summary>
        public void SetIndex(int index)
        {
            this.index = index;
        }

        public void ConnectData(ChannelName channelName)
        {
            base.ConnectData(channelName);
        }

        protected override bool Accepts(DataType data)
        {
            return data is Controls || data is OperatingTime || DataValue.Name(data) != null;
        }

        internal override bool TakesMouse
        {
            get { return false; }
        }

        /// <summary>
        /// The text drawn now.
        /// </summary>
        internal string Shown
        {
            get
            {
                foreach (DataType d in ConnectedDataList)
                {
                    Controls c = d as Controls;
                    if (c != null)
                    {
                        return join(controlsText(c));
                    }
                    OperatingTime t = d as OperatingTime;
                    if (t != null)
                    {
                        return join(t.GetOperatingTimeString());
                    }
                    string name = DataValue.Name(d);
                    if (name != null)
                    {
                        return name;
                    }
                }
                return Text;
            }
        }

        private string join(string value)
        {
            return Text != "" ? Text + " " + value : value;
        }

        private string controlsText(Controls c)
        {
            switch (textType)
            {
                case GuiTextType.Voltage:
                    return c.Voltage.ToString(CultureInfo.InvariantCulture) + " V";
                case GuiTextType.InputContact:
                    bool[] inputs = c.InputStatArray;
                    if (inputs != null && index >= 1 && index <= inputs.Length)
                    {
                        return inputs[index - 1] ? "on" : "off";
                    }
                    return "n/a";
                default:
                    if (c.TemperatureValid)
                    {
                        return c.Temperature.ToString("0.0", CultureInfo.InvariantCulture) + " °C";
                    }
                    return "n/a";
            }
        }

        internal override void Paint(Graphics g)
        {
            GuiDraw.Text(g, Shown, GuiDraw.Font, GuiDraw.TextColor, new Rectangle(0, 0, Width, Height), GuiDraw.Left);
        }
    }
}
