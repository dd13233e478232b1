using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Calderix.GUI;

namespace CalveZa
{
    /// <summary>
    /// Dialog to enter the name of a new or an existing channel view group.
    /// </summary>
    public partial class ChannelViewGroupDialog : Form
    {
        //Known colors for a fast color selection.
        private Color[] colorTable = { Color.FromArgb(061,001,164),
                                       Color.FromArgb(002,071,254),
                                       Color.FromArgb(003,146,206),
                                       Color.FromArgb(102,176,050),
                                       Color.FromArgb(208,234,043),
                                       Color.FromArgb(254,254,051),
                                       Color.FromArgb(250,188,002),
                                       Color.FromArgb(251,153,002),
                                       Color.FromArgb(253,083,008),
                                       Color.FromArgb(254,039,018),
                                       Color.FromArgb(167,025,075),
                                       Color.FromArgb(134,001,175) };

        //Parameters
        private List<ChannelList.ChannelViewGroup> groups;
        /// <summary>
        /// Generated default or the edited group's name; a typed name equal to it stays valid even
        /// though the group list contains it.
        /// </summary>
        private string name;
        private Color color;
        private Dict dict;

        /// <summary>
        /// Constructor for a new group.
        /// Default name is a consecutive number.
        /// Default color is the next unused color from the color table.
        /// </summary>
        /// <param name="groups">Existing groups in the channel list.</param>
        public ChannelViewGroupDialog(List<ChannelList.ChannelViewGroup> groups, Dict dict)
        {
            this.groups = groups;
            this.dict = dict;

            InitializeComponent();
            colorWheel.SetColors(colorTable);
            colorWheel.ColorSelected += new ColorWheelEventHandler(colorWheel_ColorSelected);

            this.Text = dict.Get(84);

            //Set consecutive name
            bool clash = true;
            // Numbering starts after the group count and goes up until no group name matches
            // exactly, e.g. with 3 groups the first try is number 4, then 5 if that is taken.
            int nr = groups.Count;
            while(clash)
            {
                nr++;
                name = String.Format(dict.Get(85), nr);

                clash = false;
                foreach(ChannelList.ChannelViewGroup g in groups)
                {
                    if(g.Name == name)
                        clash = true;
                }
            }

            //First color is the fallback if no other color is unused.
            color = colorTable[0];
            // Indices are tried in the order 2, 4, 6, 8, 10, then 1, 3, 5, 7, 9, 11. Index 0 is
            // never tested and is kept only when all others are in use. The second loop runs only
            // when no even index was free.
            bool free = true;
            //first select every second color
            for(int i=2;i<colorTable.Length;i+=2)
            {
                free = true;
                foreach(ChannelList.ChannelViewGroup g in groups)
                {
                    if(g.Color.ToArgb() == colorTable[i].ToArgb())
                        free = false;
                }
                if(free)
                {
                    color = colorTable[i];
                    break;
                }
            }
            //then remaining colors
            if(!free) for(int i=1;i<colorTable.Length;i+=2)
            {
                free = true;
                foreach(ChannelList.ChannelViewGroup g in groups)
                {
                    if(g.Color.ToArgb() == colorTable[i].ToArgb())
                        free = false;
                }
                if(free)
                {
                    color = colorTable[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Constructor for an existing group.
        /// </summary>
        /// <param name="groups">Existing groups in the Channel List.</param>
        /// <param name="name">Name of the group to edit.</param>
        /// <param name="color">Color of the group to edit.</param>
        public ChannelViewGroupDialog(List<ChannelList.ChannelViewGroup> groups,string name,Color color, Dict dict)
        {
            this.groups = groups;
            this.name = name;
            this.color = color;
            this.dict = dict;

            InitializeComponent();
            colorWheel.SetColors(colorTable);
            colorWheel.ColorSelected += new ColorWheelEventHandler(colorWheel_ColorSelected);

            this.Text = dict.Get(83);
        }

        public ChannelList.ChannelViewGroup GetNewGroup()
        {
            return new ChannelList.ChannelViewGroup(GroupName,GroupColor);
        }

        public Color GroupColor
        {
            // The chosen colour lives in the text box background, set on load and changed by the
            // colour wheel.
            get { return textBoxGroupName.BackColor; }
        }

        public string GroupName
        {
            // Trimmed, so it matches the name checked in textBoxGroupName_TextChanged.
            get { return textBoxGroupName.Text.Trim(); }
        }

        private void ChannelViewGroup_Load(object sender, EventArgs e)
        {
            textBoxGroupName.BackColor = color;
            // Setting the text raises TextChanged, which runs the name check and enables OK, since
            // it starts disabled.
            textBoxGroupName.Text = name;

            buttonOk.Text = dict.Get(86);
            buttonCancel.Text = dict.Get(87);
            labelName.Text = dict.Get(88);
        }

        private void textBoxGroupName_TextChanged(object sender, EventArgs e)
        {
            bool valid = true;
            string newName = textBoxGroupName.Text.Trim();

            // Blank or whitespace-only names are rejected. Other names are compared
            // case-insensitively with every group.
            if (newName == "")
                valid = false;

            //check whether new name clashes with other group names
            else foreach (ChannelList.ChannelViewGroup g in groups)
            {
                if (g.Name.ToLower() == newName.ToLower())
                    valid = false;
            }

            //unless we are still in edit mode and ...
            if (newName == name)
                valid = true;

            //name must not be window key
            if (newName.ToLower() == "-")
                valid = false;

            //name must not be too long
            if (newName.Length > 32)
                valid = false;

            // Order matters: the own-name exception overrides only the clash check, because the
            // "-" and length rules run after it. A trimmed name of 33 characters is refused even
            // if unchanged.
            buttonOk.Enabled = valid;
        }

        #region Color Wheel

        private void colorWheel_ColorSelected(object sender, ColorWheelEventArgs e)
        {
            // Only the text box colour changes here; the result is read back through GroupColor.
            textBoxGroupName.BackColor = e.Color;
        }

        #endregion
    }
}
