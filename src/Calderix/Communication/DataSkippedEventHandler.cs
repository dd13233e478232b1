/*
 * Signature for handlers told that a newer same-target package replaced theirs.
 */
namespace Calderix.Communication
{
    public delegate void DataSkippedEventHandler(object sender, DataSkippedEventArgs e);
}
