using System;
using System.Xml;

namespace Calderix.Communication
{
    /// <summary>
    /// Node configuration for UDP communication: the gateway's address and port, and the local
    /// port to send from (0 = any free port).
    /// </summary>
    public class UdpComNodeInfo : ComNodeInfo
    {
        /// <summary>
        /// Raised when Enabled, GlobalEnabled or the availability changes.
        /// </summary>
        public event EventHandler StatusChanged;

        private string remoteHost;
        private int remotePort;
        private int localPort;

        public UdpComNodeInfo(string remoteHost, int remotePort, int localPort) : base("UDP")
        {
            this.remoteHost = remoteHost;
            this.remotePort = remotePort;
            this.localPort = localPort;
            available = false;
            name = String.Format("{0}:{1}", remoteHost, remotePort);
        }

        /// <summary>
        /// IP address of the gateway.
        /// </summary>
        public string RemoteHost
        {
            get { return remoteHost; }
        }

        public int RemotePort
        {
            get { return remotePort; }
        }

        public int LocalPort
        {
            get { return localPort; }
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                emitStatusChanged();
            }
        }

        public bool GlobalEnabled
        {
            get { return globalEnabled; }
            set
            {
                if (globalEnabled != value)
                {
                    globalEnabled = value;
                    emitStatusChanged();
                }
            }
        }

        public void SetAvailable(bool available)
        {
            if (this.available != available)
            {
                this.available = available;
                emitStatusChanged();
            }
        }

        /// <summary>
        /// A node runs this info now.
        /// </summary>
        public void Ready()
        {
            waiting = false;
        }

        private void emitStatusChanged()
        {
            EventHandler handler = StatusChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Equal when remote host and remote port are equal.
        /// </summary>
        public override bool IsEqualNode(ComNodeInfo comNodeInfo)
        {
            UdpComNodeInfo other = comNodeInfo as UdpComNodeInfo;
            if (other == null)
            {
                return false;
            }
            return remoteHost == other.RemoteHost && remotePort == other.RemotePort;
        }

        /// <summary>
        /// Writes remote_host, remote_port and, when set, local_port, as Plugin.LoadNode reads
        /// them.
        /// </summary>
        public override void SaveXML(XmlTextWriter xml)
        {
            xml.WriteStartElement("remote_host");
            xml.WriteString(remoteHost);
            xml.WriteEndElement();

            xml.WriteStartElement("remote_port");
            xml.WriteValue(remotePort);
            xml.WriteEndElement();

            if (localPort > 0)
            {
                xml.WriteStartElement("local_port");
                xml.WriteValue(localPort);
                xml.WriteEndElement();
            }
        }
    }
}
