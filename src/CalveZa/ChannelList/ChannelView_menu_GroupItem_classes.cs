/*
 * Two menu item types: one appends its letter in brackets to the label, so "Mute" with 'Q' shows
 * "Mute (Q)"; the other carries a ChannelViewGroup in Tag.
 */
using System.Windows.Forms;

namespace CalveZa.ChannelList
{
    public class ToolStripMenuItemWithText : ToolStripMenuItem
    {
        public ToolStripMenuItemWithText(string text, char keyChar)
            : base(text + " ("+keyChar+")")
        {

        }
    }

    public class GroupMenuItem : ToolStripMenuItem
    {
        public GroupMenuItem(ChannelViewGroup group)
            : base(group.Name, group.GroupImage)
        {
            Tag = group;
        }
    }
}
