/*
 * Keeps the list of USB communication nodes, each built from a UsbComNodeInfo and keyed by adapter
 * serial. Infos come from CreateNodesForm or from XML through LoadNode. AddNode turns an info into
 * a node, drops duplicates and raises NewNode, and RemoveNode raises ClearNode before dropping the
 * node. After Run, a timer lists the attached FTDI adapters and sets each node's availability from
 * whether its serial is among them, until Shutdown disposes the timer. Every access to the list
 * takes its lock, and GetNodes returns copies so callers can iterate without holding it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;

namespace Calderix.Communication
{
    /// <summary>
    /// Provides USB communication nodes (UsbComNode), one per FTDI adapter serial, added by the
    /// user or from the saved node configuration. Every 5 seconds the attached adapters are
    /// listed and each node's availability follows whether its adapter is attached.
    /// </summary>
    public class UsbPlugin : IComProvider
    {
        private List<ComNode> nodes = new List<ComNode>();
        private FtdiEnumeration enumeration = new FtdiEnumeration();
        private Timer refreshTimer;

        public event NodeChangedEventHandler NewNode;
        public event NodeChangedEventHandler ClearNode;
        public event EventHandler StatusChanged;

        public bool Init()
        {
            return true;
        }

        public void Run()
        {
            // A due time of 0 makes the first refresh run immediately on a thread-pool thread
            // instead of after one full period.
            refreshTimer = new Timer(refresh, null, 0, 5000);
        }

        private void refresh(object state)
        {
            // A null adapter list counts as no adapters attached, so every node turns unavailable.
            List<FtdiAdapterInfo> adapters = enumeration.GetFtdiAdapterList();
            // Iterating a copy from GetNodes means nodes added or removed meanwhile do not break
            // the loop; such nodes get their state on the next refresh.
            foreach (ComNode node in GetNodes())
            {
                // The cast relies on AddNode accepting only UsbComNodeInfo, so every node in the
                // list carries one.
                UsbComNodeInfo info = (UsbComNodeInfo)node.Info;
                bool attached = false;
                if (adapters != null)
                {
                    foreach (FtdiAdapterInfo adapter in adapters)
                    {
                        if (adapter.Serial == info.Serial)
                        {
                            attached = true;
                        }
                    }
                }
                // SetAvailable raises StatusChanged only when the state flips, so a refresh that
                // finds nothing new raises nothing.
                info.SetAvailable(attached);
            }
        }

        /// <summary>
        /// Discovery has no effect here; the refresh timer already tracks which adapters are
        /// attached.
        /// </summary>
        public void EnableDiscoverNodes()
        {
        }

        public void DisableDiscoverNodes()
        {
        }

        /// <summary>
        /// Lists the attached adapters that have no node yet; the ones the user ticks become
        /// nodes.
        /// </summary>
        public List<ComNodeInfo> CreateNodesForm()
        {
            List<ComNodeInfo> createdNodesInfo = new List<ComNodeInfo>();
            List<FtdiAdapterInfo> adapters = enumeration.GetFtdiAdapterList();
            if (adapters == null)
            {
                adapters = new List<FtdiAdapterInfo>();
            }
            foreach (FtdiAdapterInfo adapter in adapters)
            {
                foreach (ComNode node in GetNodes())
                {
                    if (((UsbComNodeInfo)node.Info).Serial == adapter.Serial)
                    {
                        // Active marks adapters that already have a node so the later check skips
                        // them. For example, with a node for serial A and adapters A and B
                        // attached, only B can become a new node.
                        adapter.Active = true;
                    }
                }
            }
            NewUsbNodesForm form = new NewUsbNodesForm(adapters);
            // Any dialog result other than OK returns an empty list.
            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                foreach (FtdiAdapterInfo adapter in adapters)
                {
                    if (adapter.Selected && !adapter.Active)
                    {
                        UsbComNodeInfo info = new UsbComNodeInfo(adapter.Serial);
                        // The infos are only returned here; they become nodes when passed to
                        // AddNode.
                        info.Description = adapter.Description;
                        createdNodesInfo.Add(info);
                    }
                }
            }
            return createdNodesInfo;
        }

        public void AddNode(ComNodeInfo comNodeInfo)
        {
            UsbComNodeInfo usbComNodeInfo = comNodeInfo as UsbComNodeInfo;
            if (usbComNodeInfo == null)
            {
                return;
            }
            ComNode comNode = null;
            lock (nodes)
            {
                foreach (ComNode node in nodes)
                {
                    // For a duplicate serial the call returns without creating a node or raising
                    // NewNode.
                    if (node.Info.IsEqualNode(usbComNodeInfo))
                    {
                        return;
                    }
                }
                // Availability is set before the node is constructed, so the node starts with the
                // real attach state instead of false.
                usbComNodeInfo.SetAvailable(enumeration.IsAvailable(usbComNodeInfo.Serial));
                comNode = new UsbComNode(this, usbComNodeInfo);
                nodes.Add(comNode);
            }
            if (NewNode != null)
            {
                // NewNode is raised outside the lock, so handlers may call back into GetNodes or
                // RemoveNode.
                NewNode(this, new NodeChangedEventArgs(comNode));
            }
        }

        /// <summary>
        /// Reads the serial element up to the end of the "node" element; null without one.
        /// </summary>
        public ComNodeInfo LoadNode(XmlTextReader xml)
        {
            string serial = null;
            string element = "";
            // Reading stops at the end of the "node" element or of the input. The last element
            // name seen decides which element a text value belongs to.
            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    element = xml.Name;
                }
                else if (xml.NodeType == XmlNodeType.Text)
                {
                    if (element == "serial")
                    {
                        // For example, <serial> A1 </serial> yields the serial "A1".
                        serial = xml.Value.Trim();
                    }
                }
                else if (xml.NodeType == XmlNodeType.EndElement && xml.Name == "node")
                {
                    break;
                }
            }
            // A missing serial, or one that is only whitespace and trims to empty, returns null.
            if (serial != null && serial != "")
            {
                return new UsbComNodeInfo(serial);
            }
            return null;
        }

        public List<ComNode> GetNodes()
        {
            lock (nodes)
            {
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
                    // Nodes are matched by reference, not IsEqualNode, so only the exact info
                    // instance held by a node removes it.
                    if (node.Info == comNodeInfo)
                    {
                        comNode = node;
                    }
                }
            }
            if (comNode != null)
            {
                // ClearNode runs before the node leaves the list, so its handlers still see the
                // node in GetNodes.
                if (ClearNode != null)
                {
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
            if (refreshTimer != null)
            {
                // This stops further refreshes; the nodes and their infos stay as they are.
                refreshTimer.Dispose();
                refreshTimer = null;
            }
        }
    }
}
