/*
 * Supplies UDP communication nodes, found on the network by two discovery services or entered by
 * hand or from XML. Run starts a 20-second timer whose ticks send discovery requests while
 * discovery is enabled and not suspended. Each reply is turned into a UdpComNodeInfo and passed to
 * AddNode, which skips duplicates, stores a new UdpComNode and raises NewNode. The node list is
 * guarded by locking the list itself, and the suspend step in CreateNodesForm and the timer tick
 * share lockDiscoverNodes. Replies are only handled after Run has attached the handlers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading;
using System.Xml;

namespace Calderix.Communication {
    public class Plugin : IComProvider {

        public Plugin() {
        }

        public bool Init() {
            return true;
        }

        public void Run() {
            // A due time of 0 fires the first tick at once; after that it fires every 20000 ms on
            // a thread-pool thread.
            refreshTimer = new Timer(refresh, null, 0, 20 * 1000);
            srvloc.ServiceReply += Srvloc_ServiceReply;
            udpNodeDiscovery.ServiceReply += UdpNodeDiscovery_ServiceReply;
            // Sockets are opened here only if EnableDiscoverNodes was called before Run; otherwise
            // the handlers are attached but nothing listens yet.
            if (discoverNodes) {
                udpNodeDiscovery.Open();
                srvloc.Open();
            }
        }

        public void EnableDiscoverNodes() {
            udpNodeDiscovery.Open();
            srvloc.Open();
            discoverNodes = true;
        }

        public void DisableDiscoverNodes() {
            discoverNodes = false;
            srvloc.Close();
            udpNodeDiscovery.Close();
        }

        private void refresh(object state) {
            // Taking the same lock as CreateNodesForm means a tick that has already started
            // finishes its requests before discovery is suspended.
            lock (lockDiscoverNodes) {
                if (discoverNodes && !suspendDiscover) {
                    udpNodeDiscovery.Request();
                    srvloc.Request();
                }
            }
        }

        private void UdpNodeDiscovery_ServiceReply(object sender, UdpNodeDiscoveryEventArgs e) {
            // Any exception while building or adding the node is swallowed, so one bad reply
            // cannot break the discovery callback.
            try {
                UdpComNodeInfo comInfo = new UdpComNodeInfo(e.IpAddress, e.Port, 0);
                comInfo.Description = e.Description;
                comInfo.Discovered = true;
                comInfo.Enabled = true;
                AddNode(comInfo);
            } catch { }
        }

        private void Srvloc_ServiceReply(object sender, SrvlocEventArgs e) {
            try {
                // The port key is required: if it is missing the dictionary lookup throws and the
                // reply is dropped, and Convert.ToUInt16 rejects values above 65535 the same way.
                int port = Convert.ToUInt16(e.Vars["x-calderix-port"]);
                string product = "";
                if (e.Vars.ContainsKey("x-calderix-product")) {
                    product = e.Vars["x-calderix-product"];
                }
                bool comDriver = true;
                if (e.Vars.ContainsKey("x-calderix-device")) {
                    // The device value is read as hex with its 0x prefix removed, and the low
                    // nibble is masked off. For example, 0x0853 becomes 0x850 and is accepted,
                    // while 0x0861 becomes 0x860 and is rejected. A reply with no device key is
                    // never added.
                    int hwdev = int.Parse(e.Vars["x-calderix-device"].Replace("0x", ""), NumberStyles.HexNumber) & 0xFFF0;
                    if (hwdev != 0x850) {
                        comDriver = false;
                    }
                } else {
                    comDriver = false;
                }
                if (comDriver) {
                    UdpComNodeInfo comInfo = new UdpComNodeInfo(e.IpAddress, port, 0);
                    comInfo.Description = product;
                    comInfo.Discovered = true;
                    comInfo.Enabled = true;
                    AddNode(comInfo);
                }
            } catch { }
        }

        public List<ComNodeInfo> CreateNodesForm() {
            // Detaching both handlers keeps discovered nodes out of the list while the dialog is
            // open; replies that arrive in that time are lost.
            lock (lockDiscoverNodes) {
                suspendDiscover = true;
                srvloc.ServiceReply -= Srvloc_ServiceReply;
                udpNodeDiscovery.ServiceReply -= UdpNodeDiscovery_ServiceReply;
            }
            List<ComNodeInfo> createdNodesInfo = new List<ComNodeInfo>();
            NewUdpNodesForm newUdpNodesForm = new NewUdpNodesForm(createdNodesInfo);
            // ShowDialog blocks until the form closes, and the form fills createdNodesInfo, which
            // is returned to the caller.
            newUdpNodesForm.ShowDialog();
            srvloc.ServiceReply += Srvloc_ServiceReply;
            udpNodeDiscovery.ServiceReply += UdpNodeDiscovery_ServiceReply;
            suspendDiscover = false;
            return createdNodesInfo;
        }

        public void AddNode(ComNodeInfo comNodeInfo) {
            UdpComNodeInfo udpComNodeInfo = comNodeInfo as UdpComNodeInfo;
            ComNode comNode = null;
            bool exists = false;
            // A node counts as a duplicate if its remote host and port match an existing node. It
            // also counts if it has a nonzero local port that an existing node already uses.
            // Discovered nodes always pass local port 0, so only the host and port check applies
            // to them.
            lock (nodes) {
                foreach (ComNode existingNode in nodes) {
                    UdpComNodeInfo udpComNodeInfoFound = ((UdpComNode)existingNode).Info as UdpComNodeInfo;
                    if (udpComNodeInfoFound != null) {
                        if (udpComNodeInfoFound.RemoteHost == udpComNodeInfo.RemoteHost && udpComNodeInfoFound.RemotePort == udpComNodeInfo.RemotePort) {
                            exists = true;
                        }
                        if (udpComNodeInfo.LocalPort > 0 && udpComNodeInfoFound.LocalPort == udpComNodeInfo.LocalPort) {
                            exists = true;
                        }
                    }
                }
                if (!exists && udpComNodeInfo != null) {
                    comNode = new UdpComNode(this, udpComNodeInfo);
                    nodes.Add(comNode);
                }
            }
            // NewNode is raised outside the lock, so handlers can call GetNodes or RemoveNode
            // without deadlocking.
            if (comNode != null && NewNode != null) {
                NewNode.Invoke(this, new NodeChangedEventArgs(comNode));
            }
        }

        public ComNodeInfo LoadNode(XmlTextReader xml) {
            UdpComNodeInfo udpComNodeInfo = null;
            int remotePort = 0;
            int localPort = 0;
            string remoteHost = null;
            string readelement = "";
            // The reader is consumed up to the closing node element, so the caller's reader is
            // left just after this node.
            while (xml.Read()) {
                if (xml.NodeType == XmlNodeType.Element) {
                    readelement = xml.Name;
                } else if (xml.NodeType == XmlNodeType.Text) {
                    try {
                        switch (readelement) {
                            case "remote_host":
                                IPAddress host;
                                // Only IPv4 addresses are kept. An IPv6 text such as ::1 leaves
                                // the host null, and the method then returns null.
                                if (!IPAddress.TryParse(xml.Value, out host) || host.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork) {
                                    break;
                                }
                                remoteHost = host.ToString();
                                break;
                            case "remote_port":
                                remotePort = Convert.ToUInt16(xml.Value);
                                break;
                            case "local_port":
                                localPort = Convert.ToUInt16(xml.Value);
                                break;
                        }
                    } catch {
                        // A bad port value throws here. Clearing the host makes the whole entry be
                        // rejected, not loaded with a partial setting.
                        remoteHost = null;
                    }
                } else if (xml.NodeType == XmlNodeType.EndElement && xml.Name == "node") {
                    // end
                    break;
                }
            }
            // The result is null unless both a valid host and a positive remote port were read;
            // the local port may stay 0.
            if (remoteHost != null && remotePort > 0) {
                udpComNodeInfo = new UdpComNodeInfo(remoteHost, remotePort, localPort);
            }
            return udpComNodeInfo;
        }

        public List<ComNode> GetNodes() {
            // Callers get a copy, so they can iterate it while the list itself changes.
            return new List<ComNode>(nodes);
        }

        public event NodeChangedEventHandler NewNode;
        public event NodeChangedEventHandler ClearNode;
        public event EventHandler StatusChanged;

        public void RemoveNode(ComNodeInfo comNodeInfo) {
            UdpComNode comNode = null;
            lock (nodes) {
                foreach (UdpComNode node in nodes) {
                    if (node.Info == comNodeInfo) {
                        comNode = node;
                    }
                }
            }
            if (comNode != null) {
                // ClearNode is raised before the node is taken out of the list, so handlers can
                // still find it through GetNodes.
                if (ClearNode != null) {
                    ClearNode.Invoke(this, new NodeChangedEventArgs(comNode));
                }
                lock (nodes) {
                    nodes.Remove(comNode);
                }
            }
        }

        public void Shutdown() {
        }

        // Class

        private Srvloc srvloc = new Srvloc();
        private UdpNodeDiscovery udpNodeDiscovery = new UdpNodeDiscovery();
        private List<ComNode> nodes = new List<ComNode>();
        private bool discoverNodes;
        private object lockDiscoverNodes = new object();

        private Timer refreshTimer;
        private bool suspendDiscover;
    }
}
