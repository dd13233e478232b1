/*
 * Wraps one notification text for event handlers; it is set once in the constructor and only read
 * afterwards.
 */
using System;

namespace CalveZa
{
    /// <summary>
    /// Meldung der Kommunikation als Text.
    /// </summary>
    public class NotificationEventArgs : EventArgs
    {
        private string message;

        public NotificationEventArgs(string message)
        {
            this.message = message;
        }

        public string Message
        {
            get { return message; }
        }
    }
}
