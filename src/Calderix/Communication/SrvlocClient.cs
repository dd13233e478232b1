/*
 * Bundles a UdpClient with the IP endpoint it belongs to, so the two can be passed around and read
 * back as one immutable pair.
 */
using System.Net;
using System.Net.Sockets;

namespace Calderix.Communication {

    internal class SrvlocClient {

        public SrvlocClient(UdpClient udpClient, IPEndPoint ipEndPoint) {
            this.udpClient = udpClient;
            this.ipEndPoint = ipEndPoint;
        }

        public IPEndPoint IpEndPoint {
            get {
                return ipEndPoint;
            }
        }

        public UdpClient UdpClient {
            get {
                return udpClient;
            }
        }

        private IPEndPoint ipEndPoint;
        private UdpClient udpClient;
    }
}
