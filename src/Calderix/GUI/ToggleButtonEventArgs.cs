using System;

namespace Calderix.GUI
{
    /// <summary>
    /// The state a toggle button was switched to by the user.
    /// </summary>
    public class ToggleButtonEventArgs : EventArgs
    {
        private bool pressed;

        public ToggleButtonEventArgs(bool pressed)
        {
            this.pressed = pressed;
        }

        public bool Pressed
        {
            get { return pressed; }
        }
    }
}
