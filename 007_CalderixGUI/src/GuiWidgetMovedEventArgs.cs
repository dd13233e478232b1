using System;

namespace Calderix.GUI
{
    /// <summary>
    /// The position a window had before the user dragged it; its X and Y hold the new one.
    /// </summary>
    public class GuiWidgetMovedEventArgs : EventArgs
    {
        private int oldX;
        private int oldY;

        public GuiWidgetMovedEventArgs(int oldX, int oldY)
        {
            this.oldX = oldX;
            this.oldY = oldY;
        }

        public int OldX
        {
            get { return oldX; }
        }

        public int OldY
        {
            get { return oldY; }
        }
    }
}
