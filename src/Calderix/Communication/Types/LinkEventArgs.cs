using System;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Enabled false asks linked controls to stop following, true to follow again.
    /// </summary>
    public class LinkEventArgs : EventArgs
    {
        private bool enabled;

        public LinkEventArgs(bool enabled)
        {
            this.enabled = enabled;
        }

        public bool Enabled
        {
            get { return enabled; }
        }
    }
}
