using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// A window on a GuiPanel: background, title bar with the title (device alias and id for
    /// device windows), optional close button and a context menu (copy/paste/reset, sync, reset
    /// window positions), holding its elements. A window with channel switches acts on the
    /// selected channels: with overlap (devices of up to two outputs) one channel at a time, and
    /// elements bound to one channel show only while it is selected, so the layout may place the
    /// channels' elements on top of each other; without overlap channels are added with Ctrl and
    /// edits go to all selected ones (the window's link buffer). Dragging the title moves the
    /// window unless it is a FixedWindow.
    /// </summary>
    public class GuiWidget : GuiElementBase
    {
        internal const int TitleHeight = 20;

        private readonly List<GuiElementBase> children = new List<GuiElementBase>();
        private readonly List<ChannelSwitch> channelSwitches = new List<ChannelSwitch>();
        private readonly List<int> selectedChannels = new List<int>();
        private List<ChannelName> outputChannelNames = new List<ChannelName>();
        private Image background;
        private Image closeImage;
        private Image closeHighlightImage;
        private bool hasClose;
        private bool copyPasteReset;
        private bool sync;
        private bool resetWindowPositions;
        private bool overlap;
        private int outputs;
        private int deviceAddr;
        private bool noPos = true;
        private bool isMainWidget;
        private bool fixedWindow;
        private int linkId = -1;
        private string name = "";
        private DeviceAlias deviceAlias;
        private Dict dict;
        private bool marked;

        internal bool CloseHovered;

        public event EventHandler Close;
        public event DataCopyHandler CopyPaste;
        public event EventHandler ResetWindowPositions;

        protected GuiWidget()
        {
            base.Visible = false;
        }

        public GuiWidget(Image background, int outputs, int deviceAddr)
            : this(background, outputs, deviceAddr, true)
        {
        }

        public GuiWidget(Image background, int outputs, int deviceAddr, bool overlap)
        {
            this.background = background;
            this.outputs = outputs;
            this.deviceAddr = deviceAddr;
            this.overlap = overlap;
            if (background != null)
            {
                width = background.Width;
                height = background.Height;
            }
            else
            {
                width = 200;
                height = 150;
            }
            base.Visible = false;
        }

        public int DeviceAddr
        {
            get { return deviceAddr; }
        }

        public string Name
        {
            get { return name; }
            set { name = value ?? ""; Invalidate(); }
        }

        /// <summary>
        /// True while the window has no position of its own; the next time it is opened from its
        /// toggle it is placed beside the window holding the toggle. Setting X or Y clears it.
        /// </summary>
        public bool NoPos
        {
            get { return noPos; }
            set { noPos = value; }
        }

        public override int X
        {
            get { return base.X; }
            set { noPos = false; base.X = value; }
        }

        public override int Y
        {
            get { return base.Y; }
            set { noPos = false; base.Y = value; }
        }

        /// <summary>
        /// A shown window comes to the front of its panel.
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                bool show = value && !base.Visible;
                base.Visible = value;
                GuiPanel p = Panel;
                if (p != null)
                {
                    if (show)
                    {
                        p.BringToFront(this);
                    }
                    else if (!value)
                    {
                        p.Unmark(this);
                    }
                }
            }
        }

        public bool IsMainWidget
        {
            get { return isMainWidget; }
        }

        public void SetMainWidget()
        {
            isMainWidget = true;
        }

        /// <summary>
        /// A fixed window can't be dragged.
        /// </summary>
        public bool FixedWindow
        {
            get { return fixedWindow; }
            set { fixedWindow = value; }
        }

        public int LinkId
        {
            get { return linkId; }
        }

        public void SetLinkId(int linkId)
        {
            this.linkId = linkId;
        }

        public void SetDict(Dict dict)
        {
            this.dict = dict;
        }

        public void Add(GuiElementBase g)
        {
            if (g == null)
            {
                return;
            }
            lock (children)
            {
                if (children.Contains(g))
                {
                    return;
                }
                children.Add(g);
            }
            g.Owner = this;
            ChannelSwitch cs = g as ChannelSwitch;
            if (cs != null)
            {
                lock (channelSwitches)
                {
                    channelSwitches.Add(cs);
                    if (selectedChannels.Count == 0)
                    {
                        selectedChannels.Add(cs.Channel);
                    }
                }
                cs.Selected += new ChannelSwitchEventHandler(channelSwitch_Selected);
            }
            GuiToggleButton t = g as GuiToggleButton;
            if (t != null)
            {
                t.Toggled += new ToggleButtonEventHandler(toggle_Toggled);
            }
            Invalidate();
        }

        /// <summary>
        /// The elements of the window, in drawing order.
        /// </summary>
        internal List<GuiElementBase> Children
        {
            get
            {
                lock (children)
                {
                    return new List<GuiElementBase>(children);
                }
            }
        }

        public void AddCloseButton(Image closeImage, Image closeHighlightImage)
        {
            this.closeImage = closeImage;
            this.closeHighlightImage = closeHighlightImage;
            hasClose = true;
        }

        public void AddCopyPasteReset()
        {
            copyPasteReset = true;
        }

        public void AddSync()
        {
            sync = true;
        }

        public void AddResetWindowPositions()
        {
            resetWindowPositions = true;
        }

        /// <summary>
        /// The device's output channel names, shown in the title for the selected channel.
        /// </summary>
        public void AddOutputChannelNameList(List<ChannelName> outputChannelNameList)
        {
            if (outputChannelNameList != null)
            {
                outputChannelNames = outputChannelNameList;
                foreach (ChannelName n in outputChannelNameList)
                {
                    n.NewData += new EventHandler(deviceInfo_NewData);
                }
            }
        }

        /// <summary>
        /// Keeps the title at "alias ID:address" when the device is renamed.
        /// </summary>
        public void ConnectDeviceInfo(DeviceAlias deviceAlias)
        {
            if (deviceAlias != null)
            {
                this.deviceAlias = deviceAlias;
                deviceAlias.NewData += new EventHandler(deviceInfo_NewData);
            }
        }

        private void deviceInfo_NewData(object sender, EventArgs e)
        {
            if (sender == deviceAlias && deviceAlias != null)
            {
                text = deviceAlias.Name + " ID:" + deviceAddr.ToString();
            }
            Invalidate();
        }

        /// <summary>
        /// The toggle that opens and closes this window; it shows pressed while the window is
        /// open.
        /// </summary>
        public void ConnectViewHideToggle(GuiElementBase toggle)
        {
            if (toggle != null && !toggle.ViewWidgets.Contains(this))
            {
                toggle.ViewWidgets.Add(this);
            }
        }

        /// <summary>
        /// Opens or closes the window from a view toggle. A window without position of its own is
        /// placed to the right of the window holding the toggle.
        /// </summary>
        internal void ShowFrom(GuiElementBase opener, bool show)
        {
            if (show && noPos && opener != null && opener.Owner != null)
            {
                GuiWidget o = opener.Owner;
                X = o.X + o.Width + 4;
                Y = o.Y;
            }
            Visible = show;
        }

        /// <summary>
        /// One byte per channel switch, 1 for a selected channel; null without channel switches.
        /// </summary>
        public byte[] GetLinkBuf()
        {
            lock (channelSwitches)
            {
                if (channelSwitches.Count == 0)
                {
                    return null;
                }
                byte[] buf = new byte[channelSwitches.Count];
                for (int i = 0; i < channelSwitches.Count; i++)
                {
                    buf[i] = (byte)(selectedChannels.Contains(channelSwitches[i].Channel) ? 1 : 0);
                }
                return buf;
            }
        }

        public void SetLinkBuf(byte[] buf)
        {
            if (buf == null)
            {
                return;
            }
            lock (channelSwitches)
            {
                List<int> sel = new List<int>();
                for (int i = 0; i < channelSwitches.Count && i < buf.Length; i++)
                {
                    if (buf[i] != 0 && !sel.Contains(channelSwitches[i].Channel))
                    {
                        sel.Add(channelSwitches[i].Channel);
                    }
                }
                if (overlap && sel.Count > 1)
                {
                    sel.RemoveRange(1, sel.Count - 1);
                }
                if (sel.Count > 0)
                {
                    selectedChannels.Clear();
                    selectedChannels.AddRange(sel);
                }
            }
            Invalidate();
        }

        internal bool IsChannelSelected(int channel)
        {
            lock (channelSwitches)
            {
                return selectedChannels.Contains(channel);
            }
        }

        /// <summary>
        /// Selects a channel; with add (Ctrl) in a window without overlap it is added to or taken
        /// from the selection, of which at least one channel stays.
        /// </summary>
        internal void SelectChannel(int channel, bool add)
        {
            lock (channelSwitches)
            {
                if (add && !overlap)
                {
                    if (selectedChannels.Contains(channel))
                    {
                        if (selectedChannels.Count > 1)
                        {
                            selectedChannels.Remove(channel);
                        }
                    }
                    else
                    {
                        selectedChannels.Add(channel);
                    }
                }
                else
                {
                    selectedChannels.Clear();
                    selectedChannels.Add(channel);
                }
            }
            Invalidate();
        }

        private void channelSwitch_Selected(object sender, ChannelSwitchEventArgs e)
        {
            SelectChannel(e.Channel, e.Add);
        }

        /// <summary>
        /// An exclusive toggle switched on switches off the other toggles of the same exclusive
        /// group in this window.
        /// </summary>
        private void toggle_Toggled(object sender, ToggleButtonEventArgs e)
        {
            GuiToggleButton t = sender as GuiToggleButton;
            if (t == null || !e.Pressed || t.Exclusive == 0)
            {
                return;
            }
            foreach (GuiElementBase c in Children)
            {
                GuiToggleButton other = c as GuiToggleButton;
                if (other != null && other != t && other.Exclusive == t.Exclusive && other.Pressed)
                {
                    other.SetPressed(false);
                }
            }
        }

        /// <summary>
        /// The data of the selected channels; channel-less data always stay. Data of no selected
        /// channel at all are returned whole, so an element bound elsewhere still works.
        /// </summary>
        internal List<DataType> FilterBySelectedChannels(List<DataType> data)
        {
            lock (channelSwitches)
            {
                if (channelSwitches.Count == 0)
                {
                    return data;
                }
                List<DataType> result = new List<DataType>();
                bool channelMatched = false;
                foreach (DataType d in data)
                {
                    if (d.Channel <= 0)
                    {
                        result.Add(d);
                    }
                    else if (selectedChannels.Contains(d.Channel))
                    {
                        result.Add(d);
                        channelMatched = true;
                    }
                }
                return channelMatched ? result : data;
            }
        }

        /// <summary>
        /// Whether an element is drawn and clickable: with overlap an element of one channel only
        /// while that channel is selected.
        /// </summary>
        internal bool ShowsChild(GuiElementBase child)
        {
            if (!child.Visible)
            {
                return false;
            }
            if (!overlap || child is ChannelSwitch)
            {
                return true;
            }
            lock (channelSwitches)
            {
                if (channelSwitches.Count == 0)
                {
                    return true;
                }
            }
            int channel = child.SingleChannel();
            return channel == 0 || IsChannelSelected(channel);
        }

        internal bool Marked
        {
            get { return marked; }
            set
            {
                if (marked != value)
                {
                    marked = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The title drawn: the text, for a device's sub-window its name, and the name of the
        /// selected channel.
        /// </summary>
        internal string Title
        {
            get
            {
                string t = Text;
                if (deviceAddr > 0 && !isMainWidget && name != "" && name != t)
                {
                    t += " - " + name;
                }
                int channel = 0;
                lock (channelSwitches)
                {
                    if (channelSwitches.Count > 0 && selectedChannels.Count == 1)
                    {
                        channel = selectedChannels[0];
                    }
                }
                if (channel > 0)
                {
                    foreach (ChannelName n in outputChannelNames.ToArray())
                    {
                        if (n.Channel == channel)
                        {
                            t += " [" + n.Name + "]";
                        }
                    }
                }
                return t;
            }
        }

        internal virtual bool HasTitleBar
        {
            get { return true; }
        }

        internal Rectangle CloseRect
        {
            get
            {
                if (!hasClose)
                {
                    return Rectangle.Empty;
                }
                Size s = (closeImage != null && !GfxLoader.IsBlank(closeImage)) ? closeImage.Size : new Size(14, 14);
                return new Rectangle(Width - s.Width - 3, Math.Max(0, (TitleHeight - s.Height) / 2), s.Width, s.Height);
            }
        }

        /// <summary>
        /// Where a press starts dragging the window (the title bar).
        /// </summary>
        internal virtual bool IsDragArea(Point local)
        {
            return local.Y >= 0 && local.Y < TitleHeight && !CloseRect.Contains(local);
        }

        /// <summary>
        /// The topmost element under a point of the window, or null.
        /// </summary>
        internal GuiElementBase ChildAt(Point local)
        {
            List<GuiElementBase> list = Children;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                GuiElementBase c = list[i];
                if (c.TakesMouse && ShowsChild(c) && c.Bounds.Contains(local))
                {
                    return c;
                }
            }
            return null;
        }

        internal void CloseClicked()
        {
            Visible = false;
            if (Close != null)
            {
                Close(this, new EventArgs());
            }
        }

        /// <summary>
        /// The position a dragged window is put to.
        /// </summary>
        internal virtual Point Snap(Point p)
        {
            return p;
        }

        internal void MoveTo(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The window's context menu, or null when it has none.
        /// </summary>
        internal virtual ContextMenuStrip CreateMenu()
        {
            if (!copyPasteReset && !sync && !resetWindowPositions)
            {
                return null;
            }
            ContextMenuStrip menu = new ContextMenuStrip();
            if (copyPasteReset)
            {
                menu.Items.Add("Copy", null, delegate { raiseCopyPaste(DataCopyType.Copy); });
                menu.Items.Add("Paste", null, delegate { raiseCopyPaste(DataCopyType.Paste); });
                menu.Items.Add("Reset", null, delegate { ResetValues(); });
            }
            if (sync)
            {
                menu.Items.Add("Sync", null, delegate { SyncValues(); });
            }
            if (resetWindowPositions)
            {
                string t = dict != null ? dict.Get(125) : "Reset windows";
                menu.Items.Add(t, null, delegate
                {
                    if (ResetWindowPositions != null)
                    {
                        ResetWindowPositions(this, new EventArgs());
                    }
                });
            }
            return menu;
        }

        /// <summary>
        /// The data the window shows now: those of its shown elements for the selected channels.
        /// </summary>
        internal List<DataType> ShownData()
        {
            List<DataType> result = new List<DataType>();
            foreach (GuiElementBase c in Children)
            {
                if (ShowsChild(c) && !(c is ChannelSwitch))
                {
                    foreach (DataType d in c.ActiveData())
                    {
                        if (!result.Contains(d))
                        {
                            result.Add(d);
                        }
                    }
                }
            }
            return result;
        }

        private void raiseCopyPaste(DataCopyType command)
        {
            if (CopyPaste != null)
            {
                CopyPaste(this, new DataCopyEventArgs(command, ShownData(), name));
            }
        }

        /// <summary>
        /// Sets every control of the window back to the value its layout gives.
        /// </summary>
        internal void ResetValues()
        {
            foreach (GuiElementBase c in Children)
            {
                if (ShowsChild(c))
                {
                    c.ResetToLayoutValue();
                }
            }
        }

        /// <summary>
        /// Writes the value each control shows to all data it is connected to, so all selected
        /// channels become equal.
        /// </summary>
        internal void SyncValues()
        {
            foreach (GuiElementBase c in Children)
            {
                if (ShowsChild(c))
                {
                    c.SyncShownValue();
                }
            }
        }

        internal override void Paint(Graphics g)
        {
            Rectangle r = new Rectangle(0, 0, Width, Height);
            if (!GuiDraw.Image(g, background, 0, 0))
            {
                GuiDraw.Box(g, r, GuiDraw.WindowBack, GuiDraw.Frame);
                if (HasTitleBar)
                {
                    using (Brush b = new SolidBrush(GuiDraw.TitleBack))
                    {
                        g.FillRectangle(b, 1, 1, Width - 2, TitleHeight - 1);
                    }
                }
            }
            if (HasTitleBar)
            {
                Rectangle close = CloseRect;
                int textRight = close.IsEmpty ? Width - 4 : close.Left - 2;
                GuiDraw.Text(g, Title, GuiDraw.BoldFont, GuiDraw.TextColor, new Rectangle(4, 0, textRight - 4, TitleHeight), GuiDraw.Left);
                if (!close.IsEmpty)
                {
                    Image img = (CloseHovered && closeHighlightImage != null) ? closeHighlightImage : closeImage;
                    if (!GuiDraw.Image(g, img, close.X, close.Y))
                    {
                        GuiDraw.Button(g, close, false, CloseHovered ? CalteZaColor.Red : (Color?)null);
                        using (Pen p = new Pen(GuiDraw.TextColor, 1.5f))
                        {
                            g.DrawLine(p, close.Left + 3, close.Top + 3, close.Right - 4, close.Bottom - 4);
                            g.DrawLine(p, close.Right - 4, close.Top + 3, close.Left + 3, close.Bottom - 4);
                        }
                    }
                }
            }
            PaintChildren(g);
            if (marked)
            {
                using (Pen p = new Pen(GuiDraw.Marked, 2))
                {
                    g.DrawRectangle(p, 1, 1, Width - 2, Height - 2);
                }
            }
        }

        protected void PaintChildren(Graphics g)
        {
            foreach (GuiElementBase c in Children)
            {
                if (ShowsChild(c))
                {
                    System.Drawing.Drawing2D.GraphicsState state = g.Save();
                    g.TranslateTransform(c.X, c.Y);
                    c.Paint(g);
                    g.Restore(state);
                }
            }
        }
    }
}
