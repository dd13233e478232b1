/*
 * Handler type for a provider's NewNode and ClearNode events.
 */
namespace Calderix.Communication
{
    public delegate void NodeChangedEventHandler(IComProvider sender, NodeChangedEventArgs e);
}
