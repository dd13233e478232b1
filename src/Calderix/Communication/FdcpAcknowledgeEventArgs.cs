using System;

namespace Calderix.Communication
{
    /// <summary>
    /// One frame found by Fdcp: the device address and data of an answer, with the command and
    /// address bytes it carried.
    /// </summary>
    public class FdcpAcknowledgeEventArgs : EventArgs
    {
        private int remoteAddr;
        private int command;
        private int addrMsb;
        private int addrLsb;
        private byte[] receivedBytes;

        public FdcpAcknowledgeEventArgs(int remoteAddr, int command, int addrMsb, int addrLsb, byte[] receivedBytes)
        {
            this.remoteAddr = remoteAddr;
            this.command = command;
            this.addrMsb = addrMsb;
            this.addrLsb = addrLsb;
            this.receivedBytes = receivedBytes;
        }

        /// <summary>
        /// Device address of the frame.
        /// </summary>
        public int RemoteAddr
        {
            get { return remoteAddr; }
        }

        public int Command
        {
            get { return command; }
        }

        public int AddrMsb
        {
            get { return addrMsb; }
        }

        public int AddrLsb
        {
            get { return addrLsb; }
        }

        /// <summary>
        /// The data part of the frame.
        /// </summary>
        public byte[] ReceivedBytes
        {
            get { return receivedBytes; }
        }
    }
}
