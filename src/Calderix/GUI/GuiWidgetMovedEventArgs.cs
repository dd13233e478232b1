using System;

namespace Calderix.GUI
{
    /// <summary>
    /// Argument of GuiWidgetMovedHandler (Emphasis.cs); nothing raises it.
    /// </summary>
    public class GuiWidgetMovedEventArgs : EventArgs
    {
    }
}
