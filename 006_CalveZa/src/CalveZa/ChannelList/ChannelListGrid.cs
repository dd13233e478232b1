using System.Windows.Forms;

namespace CalveZa.ChannelList
{
    class ChannelListGrid : DataGridView
    {
        public ChannelListGrid()
        {
            // Cuts flicker from the frequent repaints of the custom-drawn cells.
            this.DoubleBuffered = true;
        }
    }
}
