/*
 * Handler signature for events that carry a LinkEventArgs enable flag.
 */
namespace Calderix.Communication.Types
{
    public delegate void LinkEventHandler(object sender, LinkEventArgs e);
}
