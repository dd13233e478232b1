using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Calderix.Remote
{
    /// <summary>
    /// Lets the user pick one button of the user-defined controls (a section per custom group,
    /// an entry per button). After OK, Selected holds the picked entry, whose commands the caller
    /// copies into the remote switch.
    /// </summary>
    public partial class SelectRemoteGroupDialog : Form
    {
        private RemoteGroup selected;

        public SelectRemoteGroupDialog(List<RemoteGroupSection> remoteGroupSectionList)
        {
            InitializeComponent();

            foreach (RemoteGroupSection section in remoteGroupSectionList)
            {
                TreeNode sectionNode = treeGroups.Nodes.Add(section.Text);
                foreach (RemoteGroup group in section.RemoteGroupList)
                {
                    TreeNode groupNode = sectionNode.Nodes.Add(group.Text);
                    groupNode.Tag = group;
                }
            }
            treeGroups.ExpandAll();
        }

        /// <summary>
        /// The entry picked when OK was pressed; null before.
        /// </summary>
        public RemoteGroup Selected
        {
            get { return selected; }
        }

        private RemoteGroup selectedNodeGroup()
        {
            if (treeGroups.SelectedNode == null)
            {
                return null;
            }
            return treeGroups.SelectedNode.Tag as RemoteGroup;
        }

        /// <summary>
        /// Only an entry can be taken; a section node leaves OK disabled.
        /// </summary>
        private void treeGroups_AfterSelect(object sender, TreeViewEventArgs e)
        {
            buttonOk.Enabled = selectedNodeGroup() != null;
        }

        private void treeGroups_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Tag is RemoteGroup)
            {
                treeGroups.SelectedNode = e.Node;
                buttonOk.PerformClick();
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            selected = selectedNodeGroup();
        }
    }
}
