using System;

namespace Calderix.GUI
{
    /// <summary>
    /// Link is true when the switch was clicked to build a link set (with Ctrl held), false for a
    /// plain select or release.
    /// </summary>
    public class LinkSwitchEventArgs : EventArgs
    {
        private bool link;

        public LinkSwitchEventArgs(bool link)
        {
            this.link = link;
        }

        public bool Link
        {
            get { return link; }
        }
    }
}
