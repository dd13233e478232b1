using System;

namespace Calderix.GUI
{
    /// <summary>
    /// The channel of the switch that was clicked; Add is true when Ctrl was held, so the channel
    /// is added to the selection instead of replacing it.
    /// </summary>
    public class ChannelSwitchEventArgs : EventArgs
    {
        private int channel;
        private bool add;

        public ChannelSwitchEventArgs(int channel, bool add)
        {
            this.channel = channel;
            this.add = add;
        }

        public int Channel
        {
            get { return channel; }
        }

        public bool Add
        {
            get { return add; }
        }
    }
}
