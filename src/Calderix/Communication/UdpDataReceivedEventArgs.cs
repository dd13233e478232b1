/*
 * Carries one received UDP datagram and the address it came from to event handlers. Buffer returns
 * the same array instance given to the constructor.
 */
using System;
using System.Net;

namespace Calderix.Communication {
    public class UdpDataReceivedEventArgs : EventArgs {
        public UdpDataReceivedEventArgs(byte[] data, IPAddress ipAddress) {
            this.data = data;
            this.ipAddress = ipAddress;
        }

        public byte[] Buffer {
            get {
                return data;
            }
        }

        public IPAddress IpAddress {
            get {
                return ipAddress;
            }
        }

        // Class

        private IPAddress ipAddress;
        private byte[] data;
    }
}
