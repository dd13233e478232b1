/*
 * Holds the list of TCP nodes for the communication layer. AddNode creates a TcpComNode from a
 * TcpComNodeInfo that comes from the entry dialog or from LoadNode, and raises NewNode. RemoveNode
 * raises ClearNode and then drops the node. The list is guarded by locking it, and both events are
 * raised outside that lock. Init, Run, discovery and Shutdown do no work here.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Calderix.Communication
{
    /// <summary>
    /// Provides TCP communication nodes (TcpComNode), added by the user or from the saved node
    /// configuration. There is no discovery for TCP.
    /// </summary>
    public class TcpPlugin : IComProvider
    {
        private List<ComNode> nodes = new List<ComNode>();

        public event NodeChangedEventHandler NewNode;
        public event NodeChangedEventHandler ClearNode;
        public event EventHandler StatusChanged;

        public bool Init()
        {
            return true;
        }

        public void Run()
        {
        }

        public void EnableDiscoverNodes()
        {
        }

        public void DisableDiscoverNodes()
        {
        }

        public List<ComNodeInfo> CreateNodesForm()
        {
            List<ComNodeInfo> createdNodesInfo = new List<ComNodeInfo>();
            // The list is handed to the dialog and returned once ShowDialog returns, holding
            // whatever the dialog added to it.
            NewTcpNodesForm form = new NewTcpNodesForm(createdNodesInfo);
            form.ShowDialog();
            return createdNodesInfo;
        }

        /// <summary>
        /// Ignores infos of other transports and hosts that already have a node.
        /// </summary>
        public void AddNode(ComNodeInfo comNodeInfo)
        {
            TcpComNodeInfo tcpComNodeInfo = comNodeInfo as TcpComNodeInfo;
            if (tcpComNodeInfo == null)
            {
                return;
            }
            ComNode comNode = null;
            lock (nodes)
            {
                foreach (ComNode node in nodes)
                {
                    if (node.Info.IsEqualNode(tcpComNodeInfo))
                    {
                        return;
                    }
                }
                // The node is created and added under the same lock as the duplicate check, so two
                // concurrent calls with equal infos cannot both add a node.
                comNode = new TcpComNode(this, tcpComNodeInfo);
                nodes.Add(comNode);
            }
            if (NewNode != null)
            {
                NewNode(this, new NodeChangedEventArgs(comNode));
            }
        }

        /// <summary>
        /// Reads remote_host and remote_port up to the end of the "node" element; null unless
        /// both were read.
        /// </summary>
        public ComNodeInfo LoadNode(XmlTextReader xml)
        {
            string remoteHost = null;
            int remotePort = 0;
            string element = "";
            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    // Remembers the last opened element; the text that follows is assigned to it.
                    element = xml.Name;
                }
                else if (xml.NodeType == XmlNodeType.Text)
                {
                    try
                    {
                        if (element == "remote_host")
                        {
                            remoteHost = xml.Value.Trim();
                        }
                        else if (element == "remote_port")
                        {
                            // Text that is not a number from 0 to 65535 throws here, and the catch
                            // clears remoteHost; for example "70000" leaves no node unless a
                            // remote_host follows.
                            remotePort = Convert.ToUInt16(xml.Value);
                        }
                    }
                    catch
                    {
                        remoteHost = null;
                    }
                }
                else if (xml.NodeType == XmlNodeType.EndElement && xml.Name == "node")
                {
                    // Stops at the closing node tag, so the caller resumes after this node.
                    break;
                }
            }
            // A port of 0, or a host that is empty after trimming, yields null.
            if (remoteHost != null && remoteHost != "" && remotePort > 0)
            {
                return new TcpComNodeInfo(remoteHost, remotePort);
            }
            return null;
        }

        public List<ComNode> GetNodes()
        {
            lock (nodes)
            {
                // Returns a copy, so callers can iterate while nodes are added or removed.
                return new List<ComNode>(nodes);
            }
        }

        public void RemoveNode(ComNodeInfo comNodeInfo)
        {
            ComNode comNode = null;
            lock (nodes)
            {
                foreach (ComNode node in nodes)
                {
                    // Compared by reference, not with IsEqualNode, so only the info object the
                    // node holds matches; if several nodes match, the last one is taken.
                    if (node.Info == comNodeInfo)
                    {
                        comNode = node;
                    }
                }
            }
            if (comNode != null)
            {
                if (ClearNode != null)
                {
                    // Raised while the node is still in the list, so handlers still find it
                    // through GetNodes.
                    ClearNode(this, new NodeChangedEventArgs(comNode));
                }
                lock (nodes)
                {
                    nodes.Remove(comNode);
                }
            }
        }

        public void Shutdown()
        {
        }
    }
}
