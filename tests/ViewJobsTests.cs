using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using Calderix.Communication;
using Calderix.Communication.Commands;
using Calderix.Communication.Types;
using Calderix.GUI;
using CalveZa.ChannelList;
using Xunit;
using static CalveZa.Tests.TestUi;

namespace CalveZa.Tests
{
    /// <summary>
    /// The channels, inputs, speaker and group views with an offline D-2.750 at id 1, driven
    /// through their own menu and key handlers; a timer plays the user in the modal dialogs.
    /// </summary>
    public class ViewJobsTests : IDisposable
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly Dict dict = new Dict("ENU");
        private readonly ConcurrentDictionary<int, CalderixDevice> devices = new ConcurrentDictionary<int, CalderixDevice>();
        private readonly Form parent = new Form();
        private readonly List<IDisposable> cleanUp = new List<IDisposable>();
        private readonly CalderixDevice amp;

        public ViewJobsTests()
        {
            // as wide as the main window's view windows; the views split off 600 pixels
            parent.Width = 1200;
            CalderixCom com = new CalderixCom("CalveZaTests", false);
            Stream xml = typeof(MainWindow).Assembly.GetManifestResourceStream("CalveZa.devices.device0300.xml");
            amp = new CalderixDevice(new XmlTextReader(xml), com, com.AddOfflineDevice(1, 0x0300), 0, 0, false, dict);
            foreach (DataType d in amp.Data)
            {
                d.Readback = false;
                d.Changed = false;
            }
            devices.TryAdd(1, amp);
        }

        public void Dispose()
        {
            foreach (IDisposable d in cleanUp)
                d.Dispose();
            parent.Dispose();
        }

        private static object invoke(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, All).Invoke(o, args);
        }

        private List<T> of<T>(ChannelType type) where T : DataType
        {
            return amp.Data.OfType<T>().Where(d => d.ChannelType == type).OrderBy(d => d.Channel).ToList();
        }

        /// <summary>
        /// Runs act on the dialog of type T once it is shown.
        /// </summary>
        private void onDialog<T>(Action<T> act) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            bool done = false;
            timer.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (!done && dialog != null)
                {
                    done = true;
                    act(dialog);
                }
            };
            timer.Start();
            cleanUp.Add(timer);
        }

        /// <summary>
        /// Channels view > Rename channels with both outputs selected: the name typed for output 1
        /// is its new name, the emptied one falls back to "Channel 2"; both go to the device.
        /// </summary>
        [Fact]
        public void RenameChannelsNamesTheSelectedOutputs()
        {
            ChannelView view = new ChannelView(parent, devices, dict);
            view.AddDevice(amp);
            DataGridView grid = field<DataGridView>(view, "grid");
            foreach (DataGridViewRow row in grid.Rows)
                row.Selected = true;

            onDialog<GroupChannelRename>(dialog =>
            {
                DataGridView names = (DataGridView)dialog.Controls.Find("grid", true).Single();
                foreach (DataGridViewRow row in names.Rows)
                    row.Cells["columnChannelName"].Value = (int)row.Cells["columnChannel"].Value == 1 ? "Left" : "";
                ((Button)dialog.Controls.Find("buttonOk", true).Single()).PerformClick();
            });
            invoke(view, "menuItemRenameChannels_Click", null, EventArgs.Empty);

            List<ChannelName> outputs = of<ChannelName>(ChannelType.Output);
            Assert.Equal(new[] { "Left", "Channel 2" }, outputs.Select(n => n.Name));
            Assert.All(outputs, n => Assert.True(n.Changed));
        }

        /// <summary>
        /// Channels view > Generator with output 1 selected: as the dialog opens, its On drives
        /// that channel's generator and no other.
        /// </summary>
        [Fact]
        public void GeneratorDialogDrivesTheSelectedChannel()
        {
            ChannelView view = new ChannelView(parent, devices, dict);
            view.AddDevice(amp);
            DataGridView grid = field<DataGridView>(view, "grid");
            grid.ClearSelection();
            grid.Rows.Cast<DataGridViewRow>().Single(r => (int)r.Cells[2].Value == 1).Selected = true;

            onDialog<GroupGenerator>(dialog =>
            {
                // the On toggle of the generator window (at 3, 3 in the panel)
                click(field<GuiPanel>(dialog, "gui"), 3 + 130 + 10, 3 + 40 + 10);
                dialog.Close();
            });
            invoke(view, "menuItemGenerator_Click", null, EventArgs.Empty);

            List<Generator> generators = of<Generator>(ChannelType.Output);
            Assert.True(generators[0].Changed);
            Assert.False(generators[1].Changed);
        }

        /// <summary>
        /// Channels view with active groups A (outputs 1 and 2 of id 1) and B (output 1 of id 2):
        /// a click on a row of A selects A; a click on the row of B then selects B alone.
        /// </summary>
        [Fact]
        public void ClickOnAGroupRowSelectsThatGroupAlone()
        {
            CalderixCom com = new CalderixCom("CalveZaTests", false);
            Stream xml = typeof(MainWindow).Assembly.GetManifestResourceStream("CalveZa.devices.device0300.xml");
            CalderixDevice second = new CalderixDevice(new XmlTextReader(xml), com, com.AddOfflineDevice(2, 0x0300), 0, 0, false, dict);
            devices.TryAdd(2, second);
            ChannelView view = new ChannelView(parent, devices, dict);
            view.AddDevice(amp);
            view.AddDevice(second);
            ChannelViewGroup a = new ChannelViewGroup("A", Color.Red);
            ChannelViewGroup b = new ChannelViewGroup("B", Color.Blue);
            view.SetChannelViewGroupConfig(new List<ChannelViewGroupConfig> { new ChannelViewGroupConfig(1, 1, a), new ChannelViewGroupConfig(1, 2, a), new ChannelViewGroupConfig(2, 1, b) });
            parent.Show();
            DataGridView grid = field<DataGridView>(view, "grid");
            Func<ChannelViewGroup, string> clickRowOf = group =>
            {
                Rectangle cell = grid.GetCellDisplayRectangle(3, grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells[10].Value == group).Index, true);
                click(grid, cell.X + 5, cell.Y + cell.Height / 2);
                Application.DoEvents();
                return string.Join(",", grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Cells[10].Value).OrderBy(g => g.ToString()));
            };

            Assert.Equal("A,A", clickRowOf(a));
            Assert.Equal("B", clickRowOf(b));
        }

        /// <summary>
        /// Inputs view: the device's reply names input 1 "Mic" and leaves input 2 unnamed, which
        /// reads "Input 2"; W with both inputs selected switches both input volumes off and leaves
        /// the outputs alone.
        /// </summary>
        [Fact]
        public void InputsShowTheDeviceNamesAndWSwitchesTheSelectedInputsOff()
        {
            object view = Activator.CreateInstance(typeof(MainWindow).Assembly.GetType("CalveZa.InputsView"), All, null, new object[] { parent, devices, dict }, null);
            invoke(view, "AddDevice", amp);
            foreach (ChannelName input in of<ChannelName>(ChannelType.Input))
            {
                byte[] payload = new byte[20];
                string text = (input.Channel == 1 ? "Mic" : "").PadRight(16);
                for (int i = 0; i < 16; i++)
                    payload[2 + i] = (byte)text[i];
                ReceivedDataPackage reply = new ReceivedDataPackage(1, CommandId.GetOutputChannelName, (byte)input.DspAddrMsb, (byte)input.DspAddrLsb, payload, 0);
                invoke(amp, "com_DataReceived", null, new DataReceivedEventArgs(reply, new DecodedChannelName(reply)));
            }
            DataGridView grid = field<DataGridView>(view, "grid");
            foreach (DataGridViewRow row in grid.Rows)
                row.Selected = true;

            invoke(view, "grid_KeyDown", grid, new KeyEventArgs(Keys.W));

            Assert.Equal(new[] { "Mic", "Input 2" }, of<ChannelName>(ChannelType.Input).Select(n => n.Name));
            Assert.All(of<Volume>(ChannelType.Input), v => Assert.False(v.On));
            Assert.All(of<Volume>(ChannelType.Input), v => Assert.True(v.Changed));
            Assert.All(of<Volume>(ChannelType.Output), v => Assert.True(v.On && !v.Changed));
        }

        /// <summary>
        /// The speaker view's panel with a tile for each of the amplifier's channels.
        /// </summary>
        private GuiPanel speakerView()
        {
            GuiPanel panel = new GuiPanel(true);
            Speakers view = new Speakers(parent, panel, devices, dict);
            foreach (CurrentSpeakerPresetName speaker in amp.Data.OfType<CurrentSpeakerPresetName>())
                view.FeedSpeaker(speaker, amp.Status.DeviceClass, amp.StackId, amp.StackMax, amp.Alias.Name);
            return panel;
        }

        /// <summary>
        /// Speaker view: the two tiles of the amplifier, marked with a rubber band and grouped
        /// through a tile's context menu, are marked together from then on when one is clicked.
        /// </summary>
        [Fact]
        public void GroupedSpeakerTilesAreMarkedTogether()
        {
            GuiPanel panel = speakerView();
            List<GuiSpeakerWidget> tiles = panel.AllWidgets.OfType<GuiSpeakerWidget>().ToList();
            Assert.Equal(2, tiles.Count);

            mouse(panel, "OnMouseDown", 350, 250);
            mouse(panel, "OnMouseMove", 5, 5);
            mouse(panel, "OnMouseUp", 5, 5);
            Assert.Equal(2, panel.MarkedWidgets.Count);
            ContextMenuStrip menu = (ContextMenuStrip)invoke(tiles[0], "CreateMenu");
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Group").PerformClick();
            click(panel, 350, 250);
            Assert.Empty(panel.MarkedWidgets);

            click(panel, tiles[1].X + 50, tiles[1].Y + 50);

            Assert.Equal(tiles.OrderBy(t => t.X), panel.MarkedWidgets.OfType<GuiSpeakerWidget>().OrderBy(t => t.X));
        }

        /// <summary>
        /// Speaker view: a tile dragged down and to the right stays where it was dropped, and its
        /// channel's SpeakerPosition holds that place (so it is sent to the device).
        /// </summary>
        [Fact]
        public void DraggedSpeakerTileStaysAndStoresItsPlace()
        {
            GuiPanel panel = speakerView();
            GuiSpeakerWidget tile = panel.AllWidgets.OfType<GuiSpeakerWidget>().OrderBy(t => t.X).First();
            SpeakerPosition position = amp.Data.OfType<SpeakerPosition>().Single(p => p.Channel == tile.Channel);
            int x = tile.X + 300, y = tile.Y + 200;

            mouse(panel, "OnMouseDown", tile.X + 50, tile.Y + 50);
            mouse(panel, "OnMouseMove", x + 50, y + 50);
            mouse(panel, "OnMouseUp", x + 50, y + 50);

            Assert.Equal(new Point(x, y), new Point(tile.X, tile.Y));
            Assert.Equal(new Point(x, y), new Point(position.X, position.Y));
            Assert.True(position.Changed);
        }

        /// <summary>
        /// Group > Add custom group with output 2 and the routing of input 1 to output 2 checked:
        /// the group's button switches that output and that routing on, nothing else.
        /// </summary>
        [Fact]
        public void CustomGroupButtonSwitchesItsVolumesAndRoutings()
        {
            MainWindow window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            GC.SuppressFinalize(window);
            GuiPanel groupView = new GuiPanel(400, 400);
            Groups groups = new Groups(new ChannelView(parent, devices, dict), devices, new GfxLoader(), dict);
            typeof(MainWindow).GetField("groups", All).SetValue(window, groups);
            typeof(MainWindow).GetField("guiGroupView", All).SetValue(window, groupView);
            groups.Redraw += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), window, typeof(MainWindow).GetMethod("groups_Redraw", All));
            Volume output2 = of<Volume>(ChannelType.Output)[1];
            Routing input1To2 = amp.Data.OfType<Routing>().Single(r => r.Channel == 2 && r.FunctionIndex == 1);
            output2.On = false;
            input1To2.On = false;
            output2.Changed = false;
            input1To2.Changed = false;
            List<DataType> others = amp.Data.Where(d => (d is Volume || d is Routing) && d != output2 && d != input1To2).ToList();

            onDialog<AddGroupDialog>(dialog =>
            {
                Stack<TreeNode> nodes = new Stack<TreeNode>(field<TreeView>(dialog, "treeViewDevices").Nodes.Cast<TreeNode>());
                while (nodes.Count > 0)
                {
                    TreeNode n = nodes.Pop();
                    n.Checked = n.Tag == output2 || n.Tag == input1To2;
                    foreach (TreeNode c in n.Nodes)
                        nodes.Push(c);
                }
                ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
            });
            typeof(MainWindow).GetMethod("menu_AddCustomGroup", All).Invoke(window, new object[] { null, EventArgs.Empty });

            GuiWidget group = Assert.IsAssignableFrom<GuiWidget>(Assert.Single(groups.Elements));
            Assert.Contains(group, groupView.AllWidgets);
            click(groupView, group.X + 15, group.Y + 35);

            Assert.True(output2.On && output2.Changed);
            Assert.True(input1To2.On && input1To2.Changed);
            Assert.All(others, d => Assert.False(d.Changed));
        }
    }
}
