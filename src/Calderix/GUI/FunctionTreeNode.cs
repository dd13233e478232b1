using System.Windows.Forms;

namespace Calderix.GUI
{
    /// <summary>
    /// Tree node for a device, a channel or a function index. The number is shown after the name
    /// (e.g. "Output 3" or "Stage left - Id: 5"); heading nodes are given 0 and show the name only.
    /// </summary>
    public class FunctionTreeNode : TreeNode
    {
        private int number;

        public FunctionTreeNode(string name, int channel)
        {
            this.number = channel;
            if (channel > 0)
                this.Text = name + " " + channel;
            else
                this.Text = name;
        }

        /// <summary>
        /// Device address, channel or function index the node stands for.
        /// </summary>
        public int Number
        {
            get { return number; }
        }
    }
}
