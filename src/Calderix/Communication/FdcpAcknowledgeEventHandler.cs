/*
 * Delegate type of Fdcp.OnAcknowledge, called once for each valid frame Feed takes from the
 * buffer.
 */
namespace Calderix.Communication
{
    public delegate void FdcpAcknowledgeEventHandler(object sender, FdcpAcknowledgeEventArgs e);
}
