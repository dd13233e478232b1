using System;

namespace Calderix.Communication
{
    /// <summary>
    /// A gateway that answered UdpNodeDiscovery: its address, the UDP port of its node and its
    /// description.
    /// </summary>
    public class UdpNodeDiscoveryEventArgs : EventArgs
    {
        private string ipAddress;
        private int port;
        private string description;

        public UdpNodeDiscoveryEventArgs(string ipAddress, int port, string description)
        {
            this.ipAddress = ipAddress;
            this.port = port;
            this.description = description;
        }

        public string IpAddress
        {
            get { return ipAddress; }
        }

        public int Port
        {
            get { return port; }
        }

        public string Description
        {
            get { return description; }
        }
    }
}
