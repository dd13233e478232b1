using System;
using System.Collections.Generic;
using System.Xml;

namespace Calderix.Communication
{
    /// <summary>
    /// A transport plugin (UDP, TCP, USB): it creates, holds and removes the nodes of its kind.
    /// CalderixCom keeps one of each in its plugin table, under the name the nodes carry in
    /// ComNodeInfo.Plugin.
    /// </summary>
    public interface IComProvider
    {
        bool Init();

        /// <summary>Starts the provider's timers and, with discovery on, its discovery sockets.</summary>
        void Run();

        void EnableDiscoverNodes();

        void DisableDiscoverNodes();

        /// <summary>Lets the user enter new nodes; returns their infos (not yet added).</summary>
        List<ComNodeInfo> CreateNodesForm();

        /// <summary>Creates a node for the info unless an equal node exists; raises NewNode.</summary>
        void AddNode(ComNodeInfo comNodeInfo);

        /// <summary>Reads the address elements of one "node" element written by SaveXML.</summary>
        ComNodeInfo LoadNode(XmlTextReader xml);

        List<ComNode> GetNodes();

        /// <summary>Removes the node holding this info; raises ClearNode.</summary>
        void RemoveNode(ComNodeInfo comNodeInfo);

        void Shutdown();

        event NodeChangedEventHandler NewNode;
        event NodeChangedEventHandler ClearNode;
        event EventHandler StatusChanged;
    }
}
