using System;
using System.Xml;

namespace Calderix.Communication
{
    /// <summary>
    /// Node configuration for TCP communication.
    /// </summary>
    internal class TcpComNodeInfo : ComNodeInfo
    {
        /// <summary>
        /// For notifying that host availability has changed.
        /// </summary>
        public event EventHandler StatusChanged;

        private string remoteHost;

        private int remotePort;
        
        public TcpComNodeInfo(string remoteHost, int remotePort) : base("TCP")
        {
            this.remoteHost = remoteHost;
            this.remotePort = remotePort;
            // Nodes start unavailable, so the first SetAvailable(true) raises StatusChanged.
            available = false;

            // Host and port have no setters, so the name built here stays in step with them.
            setName();
        }

        /// <summary>
        /// IP address or host name.
        /// </summary>
        public string RemoteHost
        {
            get { return remoteHost; }
        }

        /// <summary>
        /// TCP port.
        /// </summary>
        public int RemotePort
        {
            get { return remotePort; }
        }

        /// <summary>
        /// Generate a name from the values for remoteHost, remotePort.
        /// </summary>
        private void setName()
        {
            name = String.Format(
                "{0}:{1}",
                remoteHost,
                remotePort);
        }

        /// <summary>
        /// Sets the availability of the host (true = available).
        /// </summary>
        public void SetAvailable(bool available)
        {
            // Only a real change raises StatusChanged; repeating the current value does nothing.
            if (this.available != available)
            {
                this.available = available;
                if (StatusChanged != null)
                {
                    StatusChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Tests if this ComNodeInfo is pointing to the same host as
        /// comNodeInfo.
        /// </summary>
        /// <param name="comNodeInfo">Object to be compared.</param>
        /// <returns>true if remote host and remote port are equal</returns>
        public override bool IsEqualNode(ComNodeInfo comNodeInfo)
        {
            TcpComNodeInfo otherComNodeInfo = comNodeInfo as TcpComNodeInfo;
            // Null or a node of another transport never matches.
            if (otherComNodeInfo == null)
            {
                return false;
            }
            // String equality is ordinal and case-sensitive, so "Host" and "host" count as
            // different nodes.
            if (this.RemoteHost == otherComNodeInfo.RemoteHost &&
                this.RemotePort == otherComNodeInfo.RemotePort)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enabled state of the node.
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // Unlike GlobalEnabled and SetAvailable, this raises StatusChanged on every
                // assignment, even when the value is unchanged.
                base.Enabled = value;
                if (StatusChanged != null)
                {
                    StatusChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Global enabled state of the node.
        /// </summary>
        public virtual bool GlobalEnabled
        {
            get { return globalEnabled; }
            set 
            { 
                if (globalEnabled != value)
                {
                    globalEnabled = value;
                    if (StatusChanged != null)
                    {
                        StatusChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Marks the node as no longer waiting for an acknowledge.
        /// </summary>
        public void Ready()
        {
            // Clearing the wait flag raises no StatusChanged.
            waiting = false;
        }

        /// <summary>
        /// Writes only host and port as sibling elements into whatever element the caller has open;
        /// availability and enabled state are not saved.
        /// </summary>
        public override void SaveXML(XmlTextWriter xml)
        {
            // Remote host / IP
            xml.WriteStartElement("remote_host");
            xml.WriteString(this.remoteHost);
            xml.WriteEndElement();

            // Remote port
            xml.WriteStartElement("remote_port");
            xml.WriteValue(this.remotePort);
            xml.WriteEndElement();
        }
    }
}
