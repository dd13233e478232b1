using System;

namespace Calderix.Communication
{
    /// <summary>
    /// Holds event arguments for received TCP
    /// data.
    /// </summary>
    public class TcpDataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The data itself.
        /// </summary>
        private byte[] data;

        public TcpDataReceivedEventArgs(byte[] data)
        {
            // The caller's array is kept by reference, so the sender and every listener share the
            // same bytes.
            this.data = data;
        }

        /// <summary>
        /// The received data.
        /// </summary>
        public byte[] Buffer
        {
            get { return data; }
        }
    }
}
