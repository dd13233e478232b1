/*
 * Holds named, coloured channel groups, records which group a device channel belongs to, and
 * builds menu items with small generated icons. ChannelViewGroupConfig links a device address and
 * channel to a ChannelViewGroup. GroupMenuItem shows a group with a swatch in its colour.
 * ToolStripMenuItemWithText draws a single character as its icon.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CalveZa.ChannelList
{
    /// <summary>
    /// Enthält Name und Farbe einer Kanalgruppe
    /// </summary>
    public class ChannelViewGroup
    {
        public string Name;
        public Color Color;
        /// <summary>
        /// Public mutable fields; a new group starts out active.
        /// </summary>
        public bool Active = true;

        /// <summary>
        /// Konstruktor einer ViewGroup
        /// </summary>
        /// <param name="name">Name der ViewGroup</param>
        /// <param name="color">Farbe der ViewGroup</param>
        public ChannelViewGroup(string name, Color color)
        {
            Name = name;
            Color = color;
        }


        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Configuration and assignment of one channel to a channel group
    /// </summary>
    public class ChannelViewGroupConfig
    {
        private int deviceAddr;
        private int channel;
        private ChannelViewGroup channelViewGroup;

        public ChannelViewGroupConfig(int deviceAddr, int channel, ChannelViewGroup channelViewGroup)
        {
            this.deviceAddr = deviceAddr;
            this.channel = channel;
            this.channelViewGroup = channelViewGroup;
        }

        public int Channel
        {
            get
            {
                return channel;
            }
        }

        public int DeviceAddr
        {
            get
            {
                return deviceAddr;
            }
        }

        public ChannelViewGroup Group
        {
            get
            {
                return channelViewGroup;
            }
        }

        /// <summary>
        /// Only the device address changes, so the assignment moves to another address while its
        /// channel and group are kept.
        /// </summary>
        public void ChangeId(int id)
        {
            this.deviceAddr = id;
        }
    }

    /// <summary>
    /// Menu Item für eine ChannelViewGroup
    /// </summary>
    public class GroupMenuItem : ToolStripMenuItem
    {
        private ChannelViewGroup group;

        public GroupMenuItem(ChannelViewGroup group) : base(group.Name)
        {
            // Tag carries the group, so code holding only the menu item can get the group back.
            this.Tag = group;
            this.group = group;

            // The 16x16 swatch is filled entirely with the group colour.
            var bmp = new Bitmap(16, 16);
            Graphics.FromImage(bmp).Clear(group.Color);
            this.Image = bmp;

        }
    }

    public class ToolStripMenuItemWithText : ToolStripMenuItem
    {
        public ToolStripMenuItemWithText(string text, char key) : base(text)
        {
            this.Image = getIcon(key);
        }

        private Image getIcon(char key)
        {
            string text = key.ToString();
            int height = 16;
            int width = 16;
            Bitmap i = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            Graphics gfx = Graphics.FromImage(i);
            gfx.Clear(Color.Wheat);

            // The four corner pixels are painted WhiteSmoke over the Wheat background.
            gfx.FillRectangle(new SolidBrush(Color.WhiteSmoke), 0, 0, 1, 1);
            gfx.FillRectangle(new SolidBrush(Color.WhiteSmoke), width - 1, 0, 1, 1);

            gfx.FillRectangle(new SolidBrush(Color.WhiteSmoke), 0, height - 1, 1, 1);
            gfx.FillRectangle(new SolidBrush(Color.WhiteSmoke), width - 1, height - 1, 1, 1);

            Size s = TextRenderer.MeasureText(text, this.Font);

            // Centred with integer division. A character wider or taller than 16 px gets a
            // negative offset and is clipped at the bitmap edge.
            gfx.DrawString(text, this.Font, new SolidBrush(Color.Black), (width - s.Width) / 2, (height - s.Height) / 2);
            gfx.Flush();
            return i;
        }
    }
}
