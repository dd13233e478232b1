using System;

namespace Calderix.Communication
{
    /// <summary>
    /// Event data of WutEventHandler. Nothing raises that event, so it carries no data.
    /// </summary>
    public class WutEventArgs : EventArgs
    {
    }
}
