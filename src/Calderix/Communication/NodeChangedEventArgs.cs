using System;

namespace Calderix.Communication
{
    /// <summary>
    /// The node a provider has added or is removing.
    /// </summary>
    public class NodeChangedEventArgs : EventArgs
    {
        private ComNode comNode;

        public NodeChangedEventArgs(ComNode comNode)
        {
            this.comNode = comNode;
        }

        public ComNode ComNode
        {
            get { return comNode; }
        }
    }
}
