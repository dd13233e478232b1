/*
 * Signature for handlers told that a package was dropped unanswered.
 */
namespace Calderix.Communication
{
    public delegate void DataCanceledEventHandler(object sender, DataCanceledEventArgs e);
}
