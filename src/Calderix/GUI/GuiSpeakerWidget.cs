/*
 * A 100-pixel speaker tile that repaints whenever its preset name source raises NewData. It keeps
 * its position in step with a connected SpeakerPosition in both directions: moving the tile writes
 * the store, and new store data moves the tile. The applyingPosition flag keeps either direction
 * from echoing back into the other. Group membership is a list shared by reference between tiles,
 * while Combine gives each tile its own copy of the stack list. Menu clicks are passed on as
 * ContextMenuClicked with fixed entry names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Calderix.Communication;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// A speaker tile of the speaker view, always 100x100: the device alias and channel, the
    /// speaker preset's name (Text, dict text 154 "loading..." until the name is known) and the
    /// tile's elements (status, meter, mute, channel name). Tiles snap to the 100 pixel grid when
    /// dragged, so stacks can be built from touching tiles; a tile's position is stored in its
    /// SpeakerPosition while StorePosition is set. Grouped tiles are marked together; combined
    /// tiles form a stack. The right-click menu raises ContextMenuClicked with the entry's name.
    /// </summary>
    public class GuiSpeakerWidget : GuiWidget
    {
        /// <summary>
        /// Serves as the fixed tile size, the snapping grid step and the paint bounds.
        /// </summary>
        private const int TileSize = 100;
        private Image normal;
        private Image highlight;
        private CurrentSpeakerPresetName speaker;
        private int deviceClass;
        private int stackId;
        private int stackMax;
        private string preName;
        private Dict dict;
        /// <summary>
        /// Stays null until ConnectPosition is called, and then storeXY writes nothing.
        /// </summary>
        private SpeakerPosition position;
        /// <summary>
        /// Set while the tile is moved from the store or the store is written from the tile, so
        /// neither write triggers the other.
        /// </summary>
        private bool applyingPosition;
        private bool storePosition = true;
        /// <summary>
        /// Null means not stacked. Each tile holds its own copy made by Combine, so Release can
        /// edit the other tiles' lists without touching this one.
        /// </summary>
        private List<GuiSpeakerWidget> stack;
        /// <summary>
        /// The same list object is held by every tile passed to Group, so UnGroup on one tile
        /// changes what the others see.
        /// </summary>
        private List<GuiSpeakerWidget> spkGroupList;
        private List<DataType> myData = new List<DataType>();

        public event ContextMenuEventHandler ContextMenuClicked;

        /// <summary>
        /// A null preName becomes an empty string, so the header line in Paint never shows "null".
        /// </summary>
        public GuiSpeakerWidget(Image normal, Image highlight, CurrentSpeakerPresetName speaker, int deviceClass, int stackId, int stackMax, string preName, Dict dict)
            : base(normal, 0, speaker.DeviceAddr)
        {
            this.normal = normal;
            this.highlight = highlight;
            this.speaker = speaker;
            this.deviceClass = deviceClass;
            this.stackId = stackId;
            this.stackMax = stackMax;
            this.preName = preName ?? "";
            this.dict = dict;
            width = TileSize;
            height = TileSize;
            base.Visible = true;
            // The name text comes from speaker on each paint, so a NewData event only needs to
            // trigger a repaint.
            speaker.NewData += new EventHandler(speaker_NewData);
        }

        private void speaker_NewData(object sender, EventArgs e)
        {
            Invalidate();
        }

        public int Channel
        {
            get { return speaker.Channel; }
        }

        public int DeviceClass
        {
            get { return deviceClass; }
        }

        public int StackId
        {
            get { return stackId; }
        }

        public int StackMax
        {
            get { return stackMax; }
        }

        /// <summary>
        /// The speaker preset's name, or "loading..." (text 154) while it is unknown.
        /// </summary>
        public override string Text
        {
            get
            {
                // Read fresh on every call instead of from base.Text, so the setter does not
                // change what is shown. Without a dict the English fallback is returned.
                string name = speaker.Name;
                if (String.IsNullOrEmpty(name))
                {
                    return dict != null ? dict.Get(154) : "loading...";
                }
                return name;
            }
            set { base.Text = value; }
        }

        public override int Width
        {
            get { return TileSize; }
            // Writes are ignored, so layout code cannot resize the tile.
            set { }
        }

        public override int Height
        {
            get { return TileSize; }
            set { }
        }

        public override int X
        {
            get { return base.X; }
            set
            {
                // The base value is set first because storeXY reads base.X and base.Y.
                // applyPosition writes base.X directly and so bypasses this setter.
                base.X = value;
                storeXY();
            }
        }

        public override int Y
        {
            get { return base.Y; }
            set
            {
                base.Y = value;
                storeXY();
            }
        }

        /// <summary>
        /// While set, moving the tile writes its position into the connected SpeakerPosition.
        /// </summary>
        public bool StorePosition
        {
            get { return storePosition; }
            set { storePosition = value; }
        }

        public List<DataType> MyData
        {
            get { return myData; }
            // A null assignment becomes an empty list, so MyData never returns null.
            set { myData = value ?? new List<DataType>(); }
        }

        public ChannelName OutputChannelName { get; set; }
        public SystemDelay Delay { get; set; }
        public DisplayLight DisplayLight { get; set; }
        public DynamicGain DynamicGain { get; set; }
        public ComDeviceStatus Status { get; set; }

        public Volume Volume { get; set; }

        /// <summary>
        /// The tiles grouped with this one (itself included), or null.
        /// </summary>
        public List<GuiSpeakerWidget> SpkGroupList
        {
            get { return spkGroupList; }
        }

        public bool IsInStack
        {
            get { return stack != null; }
        }

        /// <summary>
        /// A tile can take part in a sub-array when its speaker is known and all tiles of its
        /// stack have the same speaker.
        /// </summary>
        public bool ValidForSubArray
        {
            get
            {
                if (String.IsNullOrEmpty(speaker.Name))
                {
                    return false;
                }
                if (stack != null)
                {
                    // Compares Text rather than Name, so a stacked tile whose name is still
                    // unknown shows "loading..." and makes the check fail. Iterating over ToArray
                    // takes a snapshot of the list.
                    foreach (GuiSpeakerWidget w in stack.ToArray())
                    {
                        if (w.Text != Text)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        public void ConnectPosition(SpeakerPosition position)
        {
            this.position = position;
            if (position != null)
            {
                // Each call adds another handler. The stored values are applied at once as well.
                position.NewData += new EventHandler(position_NewData);
                applyPosition();
            }
        }

        private void position_NewData(object sender, EventArgs e)
        {
            if (!applyingPosition)
                applyPosition();
        }

        /// <summary>
        /// A stored position other than 0,0 moves the tile there.
        /// </summary>
        private void applyPosition()
        {
            double px;
            double py;
            // Both X and Y must be readable, and 0,0 counts as unset so the tile keeps its current
            // place. For example, a stored 300,0 moves the tile, while 0,0 leaves it where it is.
            // The cast truncates, so 250.7 becomes 250.
            if (DataValue.TryGet(position, "X", out px) && DataValue.TryGet(position, "Y", out py) && (px != 0 || py != 0))
            {
                applyingPosition = true;
                base.X = (int)px;
                base.Y = (int)py;
                applyingPosition = false;
            }
        }

        private void storeXY()
        {
            // The X and Y setters each call this method. Setting X and then Y therefore writes
            // twice, and the first write pairs the new X with the old Y.
            if (storePosition && !applyingPosition && position != null)
            {
                // If setting a value raises NewData, position_NewData sees the flag and does not
                // move the tile back.
                applyingPosition = true;
                DataValue.Set(position, "X", base.X);
                DataValue.Set(position, "Y", base.Y);
                applyingPosition = false;
            }
        }

        public void Group(List<GuiSpeakerWidget> cs)
        {
            // Stores the reference, not a copy, so every tile given the same list shares it.
            spkGroupList = cs;
            Invalidate();
        }

        /// <summary>
        /// Leaves the group; a group left with one tile ends.
        /// </summary>
        public void UnGroup()
        {
            // With a group of A and B, calling B.UnGroup leaves a count of 1, so A is cleared too.
            // In a group of three, the two tiles that remain stay grouped.
            List<GuiSpeakerWidget> group = spkGroupList;
            spkGroupList = null;
            if (group != null)
            {
                group.Remove(this);
                if (group.Count < 2)
                {
                    foreach (GuiSpeakerWidget w in group.ToArray())
                    {
                        w.spkGroupList = null;
                    }
                }
            }
            Invalidate();
        }

        public void Combine(List<GuiSpeakerWidget> cs)
        {
            // Copies the list so that later removals by Release touch only one tile's view.
            stack = new List<GuiSpeakerWidget>(cs);
            Invalidate();
        }

        /// <summary>
        /// Takes this tile out of its stack; the other tiles stay stacked.
        /// </summary>
        public void Release()
        {
            if (stack != null)
            {
                // Removes only this tile from the others' lists. With two stacked tiles, the
                // remaining one still has a list and still reports IsInStack.
                foreach (GuiSpeakerWidget w in stack.ToArray())
                {
                    if (w != this && w.stack != null)
                    {
                        w.stack.Remove(this);
                    }
                }
                stack = null;
            }
            Invalidate();
        }

        /// <summary>
        /// True when this tile is stacked with a tile of the device.
        /// </summary>
        public bool StackedWith(int deviceAddr)
        {
            if (stack == null)
            {
                return false;
            }
            foreach (GuiSpeakerWidget w in stack.ToArray())
            {
                if (w.DeviceAddr == deviceAddr)
                {
                    return true;
                }
            }
            return false;
        }

        internal override bool HasTitleBar
        {
            get { return false; }
        }

        internal override bool IsDragArea(Point local)
        {
            // With no title bar, a drag can start anywhere on the tile.
            return true;
        }

        internal override Point Snap(Point p)
        {
            // Rounds to the nearest multiple of 100 using Math.Round's default to-even rule. For
            // example, 149 becomes 100 and 260 becomes 300, but 150 becomes 200 and 250 also
            // becomes 200.
            return new Point((int)Math.Round(p.X / (double)TileSize) * TileSize, (int)Math.Round(p.Y / (double)TileSize) * TileSize);
        }

        internal override ContextMenuStrip CreateMenu()
        {
            // Entry names are fixed keys for ContextMenuClicked, and the labels come from dict
            // text ids. The last four entries use literal labels.
            ContextMenuStrip menu = new ContextMenuStrip();
            addItem(menu, "Load", 176);
            addItem(menu, "Save", 177);
            menu.Items.Add(new ToolStripSeparator());
            addItem(menu, "Speaker", 178);
            addItem(menu, "SpeakerDatabase", 179);
            addItem(menu, "Database", 185);
            menu.Items.Add(new ToolStripSeparator());
            addItem(menu, "Rename", 166);
            addItem(menu, "Routing", 254);
            menu.Items.Add(new ToolStripSeparator());
            addItem(menu, "Group", "Group");
            addItem(menu, "UnGroup", "Ungroup");
            addItem(menu, "Combine", "Combine");
            addItem(menu, "Release", "Release");
            return menu;
        }

        private void addItem(ContextMenuStrip menu, string name, int textId)
        {
            // Without a dict, the key name is also the label.
            addItem(menu, name, dict != null ? dict.Get(textId) : name);
        }

        private void addItem(ContextMenuStrip menu, string name, string text)
        {
            // The delegate captures name and checks for a handler at click time, not when the menu
            // is built.
            menu.Items.Add(text, null, delegate
            {
                if (ContextMenuClicked != null)
                {
                    ContextMenuClicked(this, new ContextMenuEventArgs(name));
                }
            });
        }

        internal override void Paint(Graphics g)
        {
            Rectangle r = new Rectangle(0, 0, TileSize, TileSize);
            // When no image is drawn, a plain box is used instead. A marked tile with no highlight
            // image keeps the normal image.
            if (!GuiDraw.Image(g, Marked && highlight != null ? highlight : normal, 0, 0))
            {
                GuiDraw.Box(g, r, Marked ? Color.FromArgb(92, 96, 104) : GuiDraw.WindowBack, GuiDraw.Frame);
            }
            if (stack != null)
            {
                using (Brush b = new SolidBrush(CalteZaColor.Orange))
                {
                    // A 4-pixel orange bar on the left edge marks a stack member.
                    g.FillRectangle(b, 1, 1, 4, TileSize - 2);
                }
            }
            if (spkGroupList != null)
            {
                using (Brush b = new SolidBrush(CalteZaColor.Blue))
                {
                    // A 14-pixel blue triangle in the top right corner marks a grouped tile.
                    g.FillPolygon(b, new Point[] { new Point(TileSize - 14, 1), new Point(TileSize - 1, 1), new Point(TileSize - 1, 14) });
                }
            }
            // The header rectangle ends at x=86, which is where the group triangle begins, so the
            // text and the triangle do not overlap.
            GuiDraw.Text(g, preName + " " + DeviceAddr.ToString() + "/" + Channel.ToString(), GuiDraw.TinyFont, GuiDraw.TextColor, new Rectangle(6, 2, TileSize - 20, 14), GuiDraw.Left);
            GuiDraw.Text(g, Text, GuiDraw.BoldFont, GuiDraw.TextColor, new Rectangle(6, 18, TileSize - 10, 22), GuiDraw.Left);
            // Children are painted after the texts but before the marked border, so the border
            // stays on top.
            PaintChildren(g);
            if (Marked)
            {
                using (Pen p = new Pen(GuiDraw.Marked, 2))
                {
                    g.DrawRectangle(p, 1, 1, TileSize - 2, TileSize - 2);
                }
            }
        }
    }
}
