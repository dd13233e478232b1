/*
 * Signature for handlers given a reply and its decoded form.
 */
namespace Calderix.Communication
{
    public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);
}
