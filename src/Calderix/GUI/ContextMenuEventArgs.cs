using System;

namespace Calderix.GUI
{
    /// <summary>
    /// Names the context menu entry that was clicked, e.g. "Load" or "Rename".
    /// </summary>
    public class ContextMenuEventArgs : EventArgs
    {
        private string name;

        public ContextMenuEventArgs(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
    }
}
