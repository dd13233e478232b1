using System.Xml;

namespace Calderix.Communication
{
    /// <summary>
    /// Settings and state of one communication node (a gateway reached over UDP, TCP or USB).
    /// The object is shared by the provider, its ComNode and the configuration dialog, which
    /// writes Enabled, Description and TimeoutOffset into it.
    /// </summary>
    public class ComNodeInfo
    {
        /// <summary>Name of the plugin that owns the node ("UDP", "TCP", "USB").</summary>
        private string plugin;

        /// <summary>Text shown as the node, e.g. "127.0.0.1:5001"; set by the derived class.</summary>
        protected string name = "";

        /// <summary>The node's link is usable (socket open, connection up, adapter present).</summary>
        protected bool available;

        /// <summary>Communication as a whole is open (CalderixCom.Open / Close).</summary>
        protected bool globalEnabled;

        /// <summary>No ComNode runs this node yet.</summary>
        protected bool waiting = true;

        private bool enabled;
        private string description = "";
        private bool discovered;
        private int timeoutOffset;

        public ComNodeInfo(string plugin)
        {
            this.plugin = plugin;
        }

        public string Plugin
        {
            get { return plugin; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Description
        {
            get { return description; }
            set { description = value == null ? "" : value; }
        }

        /// <summary>
        /// Found by discovery rather than configured.
        /// </summary>
        public bool Discovered
        {
            get { return discovered; }
            set { discovered = value; }
        }

        /// <summary>
        /// Extra time in ms added to every answer timeout of this node.
        /// </summary>
        public int TimeoutOffset
        {
            get { return timeoutOffset; }
            set { timeoutOffset = value; }
        }

        /// <summary>
        /// Enabled by the user in the node configuration.
        /// </summary>
        public virtual bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public bool Available
        {
            get { return available; }
        }

        public bool Waiting
        {
            get { return waiting; }
        }

        /// <summary>
        /// The node carries traffic: enabled, communication open and the link available.
        /// </summary>
        public bool Active
        {
            get { return enabled && globalEnabled && available; }
        }

        /// <summary>
        /// True if comNodeInfo points to the same node; each transport compares its own address.
        /// </summary>
        public virtual bool IsEqualNode(ComNodeInfo comNodeInfo)
        {
            return comNodeInfo == this;
        }

        /// <summary>
        /// Writes the transport's address elements into the open "node" element.
        /// </summary>
        public virtual void SaveXML(XmlTextWriter xml)
        {
        }

        public override string ToString()
        {
            return plugin + " " + name;
        }
    }
}
