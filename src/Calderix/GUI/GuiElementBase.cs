using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// Base of every element a GuiPanel draws and hit-tests itself: a window (GuiWidget) on the
    /// panel or a control inside a window. Elements are no Controls, so the control thread may
    /// create and add them. X and Y are relative to the window holding the element (or to the
    /// panel for a window). Connected data only marks the element for redraw when it changes; the
    /// panel is redrawn on the GUI thread (GuiPanel.UpdateGui).
    /// </summary>
    public class GuiElementBase
    {
        /// <summary>
        /// What a text element shows of its connected device controls.
        /// </summary>
        public enum GuiTextType
        {
            None,
            InputContact,
            Voltage
        }

        protected int x;
        protected int y;
        protected int width;
        protected int height;
        protected string text = "";
        protected bool isGroup;
        protected bool hovered;

        private bool visible = true;
        private readonly List<DataType> connectedData = new List<DataType>();

        internal GuiWidget Owner;
        internal GuiPanel HostPanel;
        /// <summary>
        /// Windows this element shows and hides when clicked (see GuiWidget.ConnectViewHideToggle).
        /// </summary>
        internal readonly List<GuiWidget> ViewWidgets = new List<GuiWidget>();

        /// <summary>
        /// Takes the size of the element's image, or w x h when it has none.
        /// </summary>
        protected void SizeFrom(Image img, int w, int h)
        {
            width = img != null ? img.Width : w;
            height = img != null ? img.Height : h;
        }

        public virtual int X
        {
            get { return x; }
            set { x = value; Invalidate(); }
        }

        public virtual int Y
        {
            get { return y; }
            set { y = value; Invalidate(); }
        }

        public virtual int Width
        {
            get { return width; }
            set { width = value; Invalidate(); }
        }

        public virtual int Height
        {
            get { return height; }
            set { height = value; Invalidate(); }
        }

        public virtual bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    Invalidate();
                }
            }
        }

        public virtual string Text
        {
            get { return text; }
            set { text = value ?? ""; Invalidate(); }
        }

        /// <summary>
        /// A copy of the connected data, in connection order.
        /// </summary>
        public List<DataType> ConnectedDataList
        {
            get
            {
                lock (connectedData)
                {
                    return new List<DataType>(connectedData);
                }
            }
        }

        /// <summary>
        /// A group element acts on all its connected data at once (all selected channels of a
        /// view); a plain element acts on the channels selected in its window.
        /// </summary>
        public void SetIsGroup()
        {
            isGroup = true;
        }

        /// <summary>
        /// Connects one data type; null, data the element cannot show and data connected before
        /// are skipped.
        /// </summary>
        public virtual void ConnectData(DataType data)
        {
            if (data == null || !Accepts(data))
            {
                return;
            }
            lock (connectedData)
            {
                if (connectedData.Contains(data))
                {
                    return;
                }
                connectedData.Add(data);
            }
            data.NewData += new EventHandler(connectedData_NewData);
            Invalidate();
        }

        public virtual void ConnectData(List<DataType> dataList)
        {
            if (dataList != null)
            {
                foreach (DataType d in dataList.ToArray())
                {
                    ConnectData(d);
                }
            }
        }

        /// <summary>
        /// Shows the connected data's current values.
        /// </summary>
        public virtual void InitFromConnectedData()
        {
            Invalidate();
        }

        /// <summary>
        /// Disconnects all data, e.g. before a view connects the data of a new selection.
        /// </summary>
        public virtual void ResetConnectedData()
        {
            List<DataType> old;
            lock (connectedData)
            {
                old = new List<DataType>(connectedData);
                connectedData.Clear();
            }
            foreach (DataType d in old)
            {
                d.NewData -= new EventHandler(connectedData_NewData);
            }
            Invalidate();
        }

        /// <summary>
        /// Whether the element can show this data type.
        /// </summary>
        protected virtual bool Accepts(DataType data)
        {
            return true;
        }

        /// <summary>
        /// The data an edit writes to and the display reads from: all connected data of a group
        /// element, otherwise those of the channels selected in the window.
        /// </summary>
        protected List<DataType> Targets()
        {
            List<DataType> all = ConnectedDataList;
            if (isGroup || Owner == null)
            {
                return all;
            }
            return Owner.FilterBySelectedChannels(all);
        }

        protected DataType Primary()
        {
            List<DataType> t = Targets();
            return t.Count > 0 ? t[0] : null;
        }

        internal List<DataType> ActiveData()
        {
            return Targets();
        }

        /// <summary>
        /// Writes the value the layout gives the element to its data (window menu "Reset").
        /// </summary>
        internal virtual void ResetToLayoutValue()
        {
        }

        /// <summary>
        /// Writes the value the element shows to all its connected data (window menu "Sync").
        /// </summary>
        internal virtual void SyncShownValue()
        {
        }

        /// <summary>
        /// The one output channel this element's data belong to, or 0 when the data cover no or
        /// several channels.
        /// </summary>
        internal int SingleChannel()
        {
            int channel = 0;
            foreach (DataType d in ConnectedDataList)
            {
                if (d.Channel > 0)
                {
                    if (channel != 0 && channel != d.Channel)
                    {
                        return 0;
                    }
                    channel = d.Channel;
                }
            }
            return channel;
        }

        private void connectedData_NewData(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Marks the panel for redraw; safe from any thread.
        /// </summary>
        protected void Invalidate()
        {
            GuiPanel p = Panel;
            if (p != null)
            {
                p.RequestUpdate();
            }
        }

        internal GuiPanel Panel
        {
            get { return Owner != null ? Owner.Panel : HostPanel; }
        }

        internal Rectangle Bounds
        {
            get { return new Rectangle(X, Y, Width, Height); }
        }

        /// <summary>
        /// Position on the panel's canvas (unzoomed).
        /// </summary>
        internal Point CanvasLocation
        {
            get
            {
                if (Owner != null)
                {
                    Point o = Owner.CanvasLocation;
                    return new Point(o.X + X, o.Y + Y);
                }
                return new Point(X, Y);
            }
        }

        internal bool Hovered
        {
            get { return hovered; }
            set
            {
                if (hovered != value)
                {
                    hovered = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Whether a click on the element is passed to it (false for pure displays).
        /// </summary>
        internal virtual bool TakesMouse
        {
            get { return true; }
        }

        /// <summary>
        /// Draws the element with the graphics origin at its top left corner.
        /// </summary>
        internal virtual void Paint(Graphics g)
        {
        }

        internal virtual void MouseDown(Point p, MouseButtons button, Keys modifiers)
        {
            if (button == MouseButtons.Left && ViewWidgets.Count > 0)
            {
                ToggleViewWidgets();
            }
        }

        internal virtual void MouseMove(Point p, MouseButtons button)
        {
        }

        internal virtual void MouseUp(Point p, MouseButtons button)
        {
        }

        internal virtual void MouseWheel(int delta, Keys modifiers)
        {
        }

        /// <summary>
        /// Keys while the element has the keyboard (see GuiPanel.KeyDownExternal); true when used.
        /// </summary>
        internal virtual bool KeyDown(KeyEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Ends a keyboard edit; Escape cancels it.
        /// </summary>
        internal virtual void EndEdit(bool commit)
        {
        }

        /// <summary>
        /// True while a window shown by this element is open.
        /// </summary>
        internal bool ViewShown
        {
            get
            {
                foreach (GuiWidget w in ViewWidgets)
                {
                    if (w.Visible)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        internal void ToggleViewWidgets()
        {
            bool show = !ViewShown;
            foreach (GuiWidget w in ViewWidgets)
            {
                w.ShowFrom(this, show);
            }
            Invalidate();
        }
    }
}
