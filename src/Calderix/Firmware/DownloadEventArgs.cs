/*
 * Carries one step of the background firmware download to subscribers: a status, a user-facing
 * message and a count whose meaning depends on the status.
 */
using System;

namespace Calderix.Firmware
{
    public enum DownloadEventStatus
    {
        Connecting, Failure, Ready, StartLoading, Loading
    }

    public class DownloadEventArgs : EventArgs
    {
        private DownloadEventStatus status;
        public DownloadEventStatus Status
        {
            get
            {
                return status;
            }
        }
        private int count;
        public int Count
        {
            get
            {
                return count;
            }
        }

        private string message = "";
        public string Message
        {
            get
            {
                return message;
            }
        }

        /// <summary>
        /// Count is the number of files to fetch for StartLoading, the number fetched so far for
        /// Loading and Failure, the total for a Ready after downloads, and 0 for the no-update and
        /// no-connection cases.
        /// </summary>
        public DownloadEventArgs(DownloadEventStatus status, string message, int count)
        {
            this.status = status;
            this.message = message;
            this.count = count;
        }
    }
}
