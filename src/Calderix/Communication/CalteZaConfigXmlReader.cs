using System;
using System.Collections.Generic;
using System.Xml;

namespace Calderix.Communication
{
    /// <summary>
    /// Reads the node configuration that CalteZaConfiguration writes:
    ///
    ///   &lt;calteza_config discover="false" discover_address="127.0.0.1"&gt;
    ///     &lt;node plugin="UDP" active="true" description="Rack 1" timeout_offset="50"&gt;
    ///       &lt;remote_host&gt;127.0.0.1&lt;/remote_host&gt;
    ///       &lt;remote_port&gt;5100&lt;/remote_port&gt;
    ///     &lt;/node&gt;
    ///   &lt;/calteza_config&gt;
    ///
    /// discover is left out when discovery is on. discover_address is where discovery requests
    /// go (default 127.0.0.1). The elements inside a node belong to its plugin, which reads them
    /// (LoadNode); nodes of an unknown plugin or without a valid address are skipped.
    /// </summary>
    public class CalteZaConfigXmlReader
    {
        private List<ComNodeInfo> nodes = new List<ComNodeInfo>();
        private bool discoverNodes = true;
        private string discoverAddress;

        public CalteZaConfigXmlReader(string fileName, Dictionary<string, CalderixCom.ComPluginInfo> plugins)
        {
            XmlTextReader xml = new XmlTextReader(fileName);
            try
            {
                while (xml.Read())
                {
                    if (xml.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    if (xml.Name == "calteza_config")
                    {
                        string discover = xml.GetAttribute("discover");
                        if (discover != null)
                        {
                            discoverNodes = readBool(discover);
                        }
                        discoverAddress = xml.GetAttribute("discover_address");
                    }
                    else if (xml.Name == "node")
                    {
                        readNode(xml, plugins);
                    }
                }
            }
            finally
            {
                xml.Close();
            }
        }

        private void readNode(XmlTextReader xml, Dictionary<string, CalderixCom.ComPluginInfo> plugins)
        {
            string plugin = xml.GetAttribute("plugin");
            string active = xml.GetAttribute("active");
            string description = xml.GetAttribute("description");
            string timeoutOffset = xml.GetAttribute("timeout_offset");
            if (xml.IsEmptyElement || plugin == null || !plugins.ContainsKey(plugin))
            {
                return;
            }
            ComNodeInfo info = plugins[plugin].Plugin.LoadNode(xml);
            if (info == null)
            {
                return;
            }
            info.Enabled = active == null || readBool(active);
            if (description != null)
            {
                info.Description = description;
            }
            if (timeoutOffset != null)
            {
                info.TimeoutOffset = Convert.ToInt32(timeoutOffset);
            }
            nodes.Add(info);
        }

        private static bool readBool(string text)
        {
            text = text.Trim();
            return text.Equals("true", StringComparison.OrdinalIgnoreCase) || text == "1";
        }

        /// <summary>
        /// The nodes read, in file order.
        /// </summary>
        public List<ComNodeInfo> Nodes
        {
            get { return nodes; }
        }

        public bool DiscoverNodes
        {
            get { return discoverNodes; }
        }

        /// <summary>
        /// discover_address of the file; null when not given.
        /// </summary>
        public string DiscoverAddress
        {
            get { return discoverAddress; }
        }
    }
}
