/*
 * Lets the user pick data items from two tree views, one grouped by device and one by configured
 * channel group, and set a name and an exclusive-group number. Items are input and output channel
 * volumes, plus routing entries when routing is enabled. The constructor builds both trees and
 * ticks each leaf whose data item is already in connectedData. Switching tabs reads the ticks of
 * the tree being left into that shared list, then re-ticks the tree being shown from it. OK reads
 * the active tree into the list, and callers get the list through DataList.
 */
using Calderix.Communication.Types;
using CalveZa.ChannelList;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Calderix.GUI
{
    public partial class AddGroupDialog : Form
    {
        /// <summary>
        /// Source of every tree leaf. For each parent node, both builders rescan the Data of all
        /// devices, so build cost grows with node count times data items.
        /// </summary>
        ConcurrentDictionary<int, CalderixDevice> devices;
        /// <summary>
        /// Shared selection. On entry it holds the items to pre-tick; after a tab switch or OK it
        /// holds the items ticked in the tree just read. It may be null, which isInList treats as
        /// nothing selected.
        /// </summary>
        List<DataType> connectedData;
        /// <summary>
        /// Lookup of UI captions by numeric key, read by the constructor and both tree builders.
        /// </summary>
        private Dict dict;
        /// <summary>
        /// Entries pairing a channel group with a device address and channel. The same group can
        /// recur across entries, which is why createChannelGroupTree dedups groups.
        /// </summary>
        private List<ChannelViewGroupConfig> channelGroupConfig;

        /// <summary>
        /// Tree on the Devices tab. It nests device, then an Input, Output or Routing category,
        /// then channels, with one more function level under Routing.
        /// </summary>
        TreeView3 treeViewDevices;
        TreeView3 treeViewChannelGroups;
        /// <summary>
        /// Set from the showInputs argument. When true, the device tree gains Routing branches one
        /// level deeper, which changes how getDataFromTreeViewDevices walks it.
        /// </summary>
        bool showRouting;

        public AddGroupDialog(List<ChannelViewGroupConfig> channelGroupConfig, ConcurrentDictionary<int, CalderixDevice> devices, List<DataType> connectedData, bool showInputs, Dict dict)
        {
            this.dict = dict;
            this.channelGroupConfig = channelGroupConfig;
            // InitializeComponent must run before the tree builders, because they parent new tree
            // views into the tab pages it creates.
            this.InitializeComponent();
            // devices, connectedData and showRouting are all assigned before createTreeDevices,
            // which reads all three when building and pre-ticking.
            this.devices = devices;
            this.connectedData = connectedData;
            this.showRouting = showInputs;

            this.createTreeDevices();
            this.createChannelGroupTree();
            
            // Offers ids 0 to 31. Id 0 shows the first caption and every other id shows the second
            // caption formatted with the id, as in ExclusiveGroup.ToString.
            for (int i = 0; i < 32; ++i)
            {
                this.exclusiveGroupBox.Items.Add(new ExclusiveGroup(i, this.dict.Get(232), this.dict.Get(233)));
            }
            // With index 0 selected, Exclusive returns 0 until a caller sets it.
            this.exclusiveGroupBox.SelectedIndex = 0;

            btnOK.Text = this.dict.Get(86);
            btnAbort.Text = this.dict.Get(87);
        }


        /// <summary>
        /// Text of the name box, which starts as the designer text until a caller sets it.
        /// </summary>
        public string BtnName
        {
            get { return editMuteGroupName.Text; }
            set { editMuteGroupName.Text = value; }
        }

        public int Exclusive
        {
            get { return ((ExclusiveGroup)exclusiveGroupBox.SelectedItem).Id; }
            // Searches the combo items for a matching id. A value outside 0 to 31 finds none and
            // assigns null to SelectedItem.
            set
            {
                ExclusiveGroup eg = null;
                foreach (ExclusiveGroup tmp in exclusiveGroupBox.Items)
                {
                    if (tmp.Id == value)
                    {
                        eg = tmp;
                        break;
                    }
                }
                exclusiveGroupBox.SelectedItem = eg;
            }
        }

        /// <summary>
        /// True only when connectedData exists and its Contains finds d. A null list leaves every
        /// leaf unticked.
        /// </summary>
        private bool isInList(DataType d)
        {
            if (connectedData != null)
            {
                if (connectedData.Contains(d))
                {
                    return true;
                }
                else return false;
            }
            else return false;
        }

        public void SetNameVisible(bool visible)
        {
            editMuteGroupName.Visible = visible;
        }

        public void SetExclusiveCheckboxVisible(bool visible)
        {
            exclusiveGroupBox.Visible = visible;
        }

        /// <summary>
        /// Combo box item pairing an exclusive-group id with its captions; the combo displays it
        /// through ToString.
        /// </summary>
        private class ExclusiveGroup
        {
            private int id;
            /// <summary>
            /// These initial captions are always overwritten by the constructor arguments.
            /// </summary>
            private string strDefault = "Default";
            private string strExclusive = "Exclusive {0}";

            public ExclusiveGroup(int id, String strDefault, String strExclusive)
            {
                this.id = id;
                this.strDefault = strDefault;
                this.strExclusive = strExclusive;
            }

            public int Id
            {
                get { return this.id; }
            }

            /// <summary>
            /// Id 0 yields strDefault; any other id fills the {0} slot, so id 3 with "Exclusive
            /// {0}" gives "Exclusive 3".
            /// </summary>
            public override string ToString()
            {
                if (this.id == 0)
                {
                    return strDefault;
                }
                else
                {
                    return String.Format(strExclusive, this.id);
                }
            }
        }

        /// <summary>
        /// Builds the three-level Channel groups tree: a root per distinct group, a device node per
        /// address under it, and a leaf per matching input volume.
        /// </summary>
        private void createChannelGroupTree()
        {
            treeViewChannelGroups = new TreeView3();
            this.treeViewChannelGroups.Dock = DockStyle.Fill;
            this.treeViewChannelGroups.Parent = this.tabPageChannelGroupTree;

            // cGroups dedups groups with the list's Contains. nodes keeps the roots in insertion
            // order for the second pass.
            List<ChannelViewGroup> cGroups = new List<ChannelViewGroup>();
            List<FunctionTreeNode> nodes = new List<FunctionTreeNode>();

            foreach (ChannelViewGroupConfig g in this.channelGroupConfig)
            {
                if (!cGroups.Contains(g.Group))
                {
                    cGroups.Add(g.Group);
                    FunctionTreeNode f = new FunctionTreeNode(g.Group.Name, 0);
                    f.BackColor = g.Group.Color;
                    // The group is stored in Tag so the second pass can match config entries back
                    // to this root.
                    f.Tag = g.Group;
                    this.treeViewChannelGroups.Nodes.Add(f);
                    nodes.Add(f);
                }
            }

            foreach (FunctionTreeNode g in nodes)
            {
                // Maps device address to device node for this group only. Channels from one
                // address share a parent within a group, and a new node is made under each other
                // group.
                Dictionary <int, FunctionTreeNode> d = new Dictionary<int, FunctionTreeNode>();

                foreach (ChannelViewGroupConfig cGroup in this.channelGroupConfig)
                {
                    ChannelViewGroup cg = g.Tag as ChannelViewGroup;
                    if (cg != null)
                    {
                        if (cg == cGroup.Group)
                        {
                            foreach (CalderixDevice dev in this.devices.Values)
                            {
                                foreach (DataType dType in dev.Data)
                                {
                                    if ((dType is Volume) && (dType.ChannelType == ChannelType.Input))
                                    {
                                        // Only input Volume items matching both address and
                                        // channel of the entry become leaves. For example, entry
                                        // address 2, channel 5 picks the input volume on channel 5
                                        // of address 2.
                                        if ((cGroup.DeviceAddr == dType.DeviceAddr) && (cGroup.Channel == dType.Channel))
                                        {


                                            if (!d.ContainsKey(dType.DeviceAddr))
                                            {
                                                // Labelled with the alias of the device whose data
                                                // matched; the address is passed as the node's
                                                // number.
                                                FunctionTreeNode f1 = new FunctionTreeNode(dev.Alias + " - Id:", dType.DeviceAddr);
                                                d.Add(dType.DeviceAddr, f1);
                                                g.Nodes.Add(f1);
                                            }
                                            FunctionTreeNode fn = new FunctionTreeNode(dict.Get(308), dType.Channel);
                                            // Tag holds the data item so
                                            // getDataFromTreeViewChannelGroups can collect it when
                                            // the leaf is ticked.
                                            fn.Tag = dType;
                                            d[dType.DeviceAddr].Nodes.Add(fn);
                                            fn.Checked = isInList(dType);

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Runs once, after every leaf's initial tick has been set.
            this.treeViewChannelGroups.InitStates();
        }

        /// <summary>
        /// Builds the Devices tree: a root per distinct address that has a DeviceAlias item, then
        /// category nodes and channel leaves under it.
        /// </summary>
        private void createTreeDevices()
        {
            this.treeViewDevices = new TreeView3();
            this.treeViewDevices.Dock = DockStyle.Fill;
            this.treeViewDevices.Parent = this.tabPageDeviceTree;

            // devIds dedups roots by address across all devices, so a second alias item for the
            // same address adds no root.
            List<int> devIds = new List<int>();
            List<FunctionTreeNode> devicesNodes = new List<FunctionTreeNode>();

            //Bus Id und Alias
            foreach (CalderixDevice dev in this.devices.Values)
            {
                foreach (DataType o in dev.Data)
                {
                    if ((o is DeviceAlias) && !devIds.Contains(o.DeviceAddr))
                    {
                        devIds.Add(o.DeviceAddr);
                        FunctionTreeNode n = new FunctionTreeNode(((DeviceAlias)o).Name + " - Id:", o.DeviceAddr);
                        
                        
                        this.treeViewDevices.Nodes.Add(n);
                        devicesNodes.Add(n);
                    }
                }
            }

            // Second pass: for each root, the data of every device is rescanned, and items whose
            // DeviceAddr equals the root's Number are attached to it.
            foreach (FunctionTreeNode n in devicesNodes)
            {
                // Category nodes start null and are created on the first matching item, so a
                // device with no outputs shows no Output node.
                TreeNode nInput = null;
                TreeNode nOutput = null;
                TreeNode nRouting = null;
                // Function nodes already made under this root's Routing node, found again by
                // FunctionIndex.
                List<FunctionTreeNode> routingChannelNodes = new List<FunctionTreeNode>();

                foreach (CalderixDevice dev in this.devices.Values)
                {
                    foreach (DataType o in dev.Data)
                    {
                        if (o is Volume)
                        {
                            if (n.Number == o.DeviceAddr)
                            {
                                FunctionTreeNode n2 = null;

                                if (o.ChannelType == ChannelType.Output)
                                {
                                    if (nOutput == null)
                                    {
                                        nOutput = new FunctionTreeNode(this.dict.Get(236), 0);
                                        n.Nodes.Add(nOutput);
                                    }
                                    n2 = new FunctionTreeNode(this.dict.Get(308), o.Channel);
                                    n2.Tag = o;
                                    nOutput.Nodes.Add(n2);
                                }
                                else if (o.ChannelType == ChannelType.Input)
                                {
                                    if (nInput == null)
                                    {
                                        nInput = new FunctionTreeNode(this.dict.Get(235), 0);
                                        n.Nodes.Add(nInput);
                                    }
                                    n2 = new FunctionTreeNode(this.dict.Get(307), o.Channel);
                                    n2.Tag = o;
                                    nInput.Nodes.Add(n2);
                                }

                                // A Volume that is neither Output nor Input leaves n2 null and
                                // adds no leaf.
                                if (n2 != null)
                                {
                                    n2.Checked = isInList(o);
                                }
                            }
                        }
                        if (this.showRouting)
                        {
                            if (o is Routing)
                            {
                                if (n.Number == o.DeviceAddr)
                                {
                                    if (nRouting == null)
                                    {
                                        nRouting = new FunctionTreeNode(this.dict.Get(314), 0);
                                        n.Nodes.Add(nRouting);
                                    }

                                    // A linear search reuses the function node for this
                                    // FunctionIndex. Two routing items with index 1 share one
                                    // node, each adding its own leaf numbered by its Channel.
                                    bool newNode = true;
                                    FunctionTreeNode functionCHNode = null;
                                    foreach (FunctionTreeNode n2 in routingChannelNodes)
                                    {
                                        if (n2.Number == o.FunctionIndex)
                                        {
                                            newNode = false;
                                            functionCHNode = n2;
                                        }
                                    }
                                    if (newNode)
                                    {
                                        functionCHNode = new FunctionTreeNode(this.dict.Get(238), o.FunctionIndex);
                                        nRouting.Nodes.Add(functionCHNode);
                                        routingChannelNodes.Add(functionCHNode);
                                    }

                                    FunctionTreeNode n3;
                                    // The leaf caption is a dict format string filled with the
                                    // function index.
                                    n3 = new FunctionTreeNode(string.Format(this.dict.Get(239), o.FunctionIndex), o.Channel);
                                    n3.Tag = o;
                                    functionCHNode.Nodes.Add(n3);

                                    n3.Checked = isInList(o);
                                }
                            }
                        }
                    }
                }
                // Runs after each root's subtree is filled, so once per device node.
                this.treeViewDevices.InitStates();
            }
        }

        /// <summary>
        /// Read by the caller after the dialog closes. After OK it holds the items ticked in the
        /// tree active at that moment. After Cancel it holds whatever the constructor or the last
        /// tab switch left.
        /// </summary>
        public List<DataType> DataList
        {
            get { return this.connectedData; }
        }

        /// <summary>
        /// Reads only the active tab's tree, since the other tree was last synced on a tab switch.
        /// If neither page is selected, DialogResult is left unchanged before Close.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.tabControlTreeView.SelectedTab == this.tabPageDeviceTree)
            {
                this.connectedData = this.getDataFromTreeViewDevices();
                this.DialogResult = DialogResult.OK;
            }
            else if (this.tabControlTreeView.SelectedTab == this.tabPageChannelGroupTree)
            {
                this.connectedData = this.getDataFromTreeViewChannelGroups();
                this.DialogResult = DialogResult.OK;
            }
            this.Close();
        }

        /// <summary>
        /// Walks exactly the group, device and channel levels built by createChannelGroupTree. Only
        /// ticked nodes whose Tag is a DataType are added.
        /// </summary>
        private List<DataType> getDataFromTreeViewChannelGroups()
        {
            List<DataType> list = new List<DataType>();

            foreach (FunctionTreeNode n in this.treeViewChannelGroups.Nodes)
            {
                foreach (FunctionTreeNode n2 in n.Nodes)
                {
                    foreach (FunctionTreeNode n3 in n2.Nodes)
                    {
                        if (n3.Checked)
                        {
                            if (n3.Tag is DataType)
                            {
                                list.Add((DataType)n3.Tag);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Walk depth follows showRouting. With routing, both third-level channel leaves under
        /// Input and Output and fourth-level leaves under Routing function nodes are collected.
        /// </summary>
        private List<DataType> getDataFromTreeViewDevices()
        {
            List<DataType> list = new List<DataType>();
            if (this.showRouting)
            {
                foreach (FunctionTreeNode n in this.treeViewDevices.Nodes)
                {
                    foreach (FunctionTreeNode n2 in n.Nodes)
                    {
                        {
                            foreach (FunctionTreeNode n3 in n2.Nodes)
                            {
                                if (n3.Checked)
                                {
                                    if (n3.Tag is DataType)
                                    {
                                        list.Add((DataType)n3.Tag);
                                    }
                                }

                                foreach (FunctionTreeNode n4 in n3.Nodes)
                                {
                                    if (n4.Checked)
                                    {
                                        if (n4.Tag is DataType)
                                        {
                                            list.Add((DataType)n4.Tag);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Without routing only three levels exist. Second-level category nodes carry no
                // Tag, so only channel leaves can be added.
                foreach (FunctionTreeNode n in this.treeViewDevices.Nodes)
                {
                    foreach (FunctionTreeNode n2 in n.Nodes)
                    {
                        if (n2.Checked)
                        {
                            if (n2.Tag is DataType)
                            {
                                list.Add((DataType)n2.Tag);
                            }
                        }

                        foreach (FunctionTreeNode n3 in n2.Nodes)
                        {
                            if (n3.Checked)
                            {
                                if (n3.Tag is DataType)
                                {
                                    list.Add((DataType)n3.Tag);
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Moves the selection to the tree being shown: the tree being left is read into
        /// connectedData first, then the target tree is re-ticked from it.
        /// </summary>
        private void tabControlTreeView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.tabControlTreeView.SelectedTab == this.tabPageDeviceTree)
            {
                // update connected Channelgroup data
                this.connectedData = getDataFromTreeViewChannelGroups();

                // Clears roots and categories and re-ticks input-volume leaves from connectedData.
                // Other third-level nodes, such as Routing function nodes, are cleared,
                // output-volume leaves keep their state, and fourth-level routing leaves are not
                // visited.
                foreach (FunctionTreeNode n in this.treeViewDevices.Nodes)
                {
                    n.Checked = false;
                    foreach (FunctionTreeNode n2 in n.Nodes)
                    {
                        n2.Checked = false;
                        foreach (FunctionTreeNode n3 in n2.Nodes)
                        {
                            if (n3.Tag is Volume)
                            {
                                DataType d = n3.Tag as DataType;

                                if (d.ChannelType == ChannelType.Input)
                                {
                                    n3.Checked = this.isInList(d);
                                }
                            }
                            else
                            {
                                n3.Checked = false;
                            }
                        }
                    }
                }
                this.treeViewDevices.InitStates();

            }
            else if (this.tabControlTreeView.SelectedTab == this.tabPageChannelGroupTree)
            {
                // update connected device data
                this.connectedData = getDataFromTreeViewDevices();
                // Every leaf here was built from an input Volume with its data item as Tag, so
                // each takes its tick from connectedData.
                foreach (FunctionTreeNode n in this.treeViewChannelGroups.Nodes)
                {
                    n.Checked = false;
                    foreach (FunctionTreeNode n2 in n.Nodes)
                    {
                        n2.Checked = false;
                        foreach (FunctionTreeNode n3 in n2.Nodes)
                        {
                            DataType d = n3.Tag as DataType;

                            if (d.ChannelType == ChannelType.Input)
                            {
                                n3.Checked = this.isInList(d);
                            }
                        }
                    }
                }
                // Runs after the reset ticks, as at construction.
                this.treeViewChannelGroups.InitStates();
            }
        }

    }
}
