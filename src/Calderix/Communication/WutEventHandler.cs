namespace Calderix.Communication
{
    /// <summary>
    /// Represents the method that handles WuT event.
    /// </summary>
    /// <param name="sender">object which raises the event</param>
    /// <param name="e">WUT event arguments</param>
    public delegate void WutEventHandler(object sender, WutEventArgs e);
}
