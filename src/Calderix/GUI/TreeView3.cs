using System.Windows.Forms;

namespace Calderix.GUI
{
    /// <summary>
    /// Tree with check boxes in which a node stands for its subtree: checking a node by mouse or
    /// keyboard checks or unchecks all nodes below it, and a parent is checked exactly when all of
    /// its children are. Checks set from code only mark the node itself; InitStates then brings
    /// the parents in line with the leaves.
    /// </summary>
    public class TreeView3 : TreeView
    {
        public TreeView3()
        {
            this.CheckBoxes = true;
            this.AfterCheck += new TreeViewEventHandler(treeView_AfterCheck);
        }

        /// <summary>
        /// Sets every parent node from its children, bottom up. The leaves stay as they are.
        /// </summary>
        public void InitStates()
        {
            foreach (TreeNode n in this.Nodes)
            {
                initState(n);
            }
        }

        private void initState(TreeNode node)
        {
            if (node.Nodes.Count == 0)
                return;

            bool all = true;
            foreach (TreeNode child in node.Nodes)
            {
                initState(child);
                if (!child.Checked)
                    all = false;
            }
            if (node.Checked != all)
                node.Checked = all;
        }

        private void treeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Checks made by this handler or by code come with TreeViewAction.Unknown and are not
            // passed on again.
            if (e.Action == TreeViewAction.Unknown)
                return;

            setChildren(e.Node, e.Node.Checked);

            TreeNode parent = e.Node.Parent;
            while (parent != null)
            {
                bool all = true;
                foreach (TreeNode child in parent.Nodes)
                {
                    if (!child.Checked)
                        all = false;
                }
                if (parent.Checked != all)
                    parent.Checked = all;
                parent = parent.Parent;
            }
        }

        private void setChildren(TreeNode node, bool check)
        {
            foreach (TreeNode child in node.Nodes)
            {
                if (child.Checked != check)
                    child.Checked = check;
                setChildren(child, check);
            }
        }
    }
}
