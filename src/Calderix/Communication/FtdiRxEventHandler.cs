/*
 * Handler signature taking a sender and an FtdiRxEventArgs; internal, so usable only within this
 * assembly.
 */
namespace Calderix.Communication
{
    internal delegate void FtdiRxEventHandler(object sender, FtdiRxEventArgs e);
}
