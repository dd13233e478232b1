/*
 * Declares delegate signatures for GUI channel-switch, context-menu, link-switch and toggle-button
 * events, each pairing the sender with its own argument type.
 */
namespace Calderix.GUI
{
    using System.Windows.Forms;
    public delegate void ChannelSwitchEventHandler(object sender, ChannelSwitchEventArgs e);
    public delegate void ContextMenuEventHandler(object sender, ContextMenuEventArgs e);
    public delegate void LinkSwitchEventHandler(object sender, LinkSwitchEventArgs e);
    public delegate void ToggleButtonEventHandler(object sender, ToggleButtonEventArgs e);
}
