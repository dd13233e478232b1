using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using Calderix.Communication.Types;
using Calderix.GUI;

namespace CalveZa
{
    /// <summary>
    /// Model of the group view: the volume groups and custom groups shown there. New groups are
    /// made with AddGroupDialog from the devices' volumes (and, for custom groups, routings);
    /// groups loaded from a project come in through Add. Redraw asks the main window to put the
    /// elements on the group view again. A group closed by the user leaves the list.
    /// </summary>
    public class Groups
    {
        private ChannelView channelView;
        private ConcurrentDictionary<int, CalderixDevice> devices;
        private GfxLoader skin;
        private Dict dict;
        private List<GuiElementBase> elements = new List<GuiElementBase>();

        public event EventHandler Redraw;

        public Groups(ChannelView channelView, ConcurrentDictionary<int, CalderixDevice> devices, GfxLoader skin, Dict dict)
        {
            this.channelView = channelView;
            this.devices = devices;
            this.skin = skin;
            this.dict = dict;
        }

        public List<GuiElementBase> Elements
        {
            get { return elements; }
        }

        /// <summary>
        /// Adds a ready group widget, e.g. one rebuilt from a project file.
        /// </summary>
        public void Add(GuiWidget widget)
        {
            widget.Close += new EventHandler(widget_Close);
            elements.Add(widget);
            onRedraw();
        }

        public void Clear()
        {
            foreach (GuiElementBase element in elements)
            {
                GuiWidget widget = element as GuiWidget;
                if (widget != null)
                    widget.Close -= new EventHandler(widget_Close);
            }
            elements.Clear();
        }

        /// <summary>
        /// A volume group: one fader that drives the chosen input and output volumes together.
        /// </summary>
        public void AddVolumeGroup()
        {
            AddGroupDialog dialog = new AddGroupDialog(channelView.GetChannelViewGroupConfig(), devices, null, false, dict);
            dialog.SetNameVisible(true);
            dialog.SetExclusiveCheckboxVisible(false);
            dialog.BtnName = newGroupName();
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            GuiVolumeGroupWidget widget = new GuiVolumeGroupWidget(skin, false, true, dict);
            widget.Visible = true;
            widget.SetMainWidget();
            setNewPosition(widget);
            widget.Text = dialog.BtnName;
            foreach (DataType data in dialog.DataList)
            {
                if (data is Volume)
                    widget.ConnectData(data);
            }
            widget.InitFromConnectedData();

            Add(widget);
        }

        /// <summary>
        /// A custom group holding a mute button that mutes the chosen volumes and switches the
        /// chosen routings, optionally exclusive with the other buttons of the same number.
        /// </summary>
        public void AddCustomGroup()
        {
            AddGroupDialog dialog = new AddGroupDialog(channelView.GetChannelViewGroupConfig(), devices, null, true, dict);
            dialog.SetNameVisible(true);
            dialog.SetExclusiveCheckboxVisible(true);
            dialog.BtnName = newGroupName();
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            GuiCustomWidget widget = new GuiCustomWidget(skin.Image("widget2.png"), dict);
            widget.Visible = true;
            widget.SetMainWidget();
            setNewPosition(widget);
            widget.Text = dialog.BtnName;

            GuiGroupToggleButton mute = new GuiGroupToggleButton(skin.Image("btn_unpressed.png"), skin.Image("btn_green_pressed.png"), false, dict);
            mute.SetIsGroup();
            mute.X = 10;
            mute.Y = 30;
            mute.Text = dialog.BtnName;
            mute.Exclusive = dialog.Exclusive;
            foreach (DataType data in dialog.DataList)
            {
                if (data is Volume || data is Routing)
                    mute.ConnectData(data);
            }
            // After all ConnectData calls, so the button shows the state of the connected data.
            mute.InitFromConnectedData();
            widget.Add(mute);

            Add(widget);
        }

        /// <summary>
        /// "Group n" with the first n no group of the view is named.
        /// </summary>
        private string newGroupName()
        {
            int n = elements.Count;
            string name;
            bool clash;
            do
            {
                n++;
                name = "Group " + n;
                clash = false;
                foreach (GuiElementBase element in elements)
                {
                    GuiWidget widget = element as GuiWidget;
                    if (widget != null && widget.Text == name)
                        clash = true;
                }
            }
            while (clash);
            return name;
        }

        /// <summary>
        /// New groups are cascaded from the top left so they don't cover each other.
        /// </summary>
        private void setNewPosition(GuiWidget widget)
        {
            int step = elements.Count % 10;
            widget.X = 20 + 30 * step;
            widget.Y = 20 + 30 * step;
        }

        private void widget_Close(object sender, EventArgs e)
        {
            GuiWidget widget = sender as GuiWidget;
            if (widget != null)
            {
                widget.Close -= new EventHandler(widget_Close);
                widget.Visible = false;
                elements.Remove(widget);
            }
        }

        private void onRedraw()
        {
            if (Redraw != null)
                Redraw(this, EventArgs.Empty);
        }
    }
}
