/*
 * Drives the main window's menu and event handlers on a MainWindow whose constructor never ran,
 * with only the fields each handler reads set through reflection. Because each handler opens a
 * modal dialog and blocks until it closes, the test first queues the user's actions with onDialog;
 * a Windows Forms timer then finds the dialog inside its message loop and fills it in. Devices are
 * offline D-2.750s read from the embedded device XML into the same devices dictionary the window
 * holds. One test reads the outgoing frame from a UDP socket it opened as the node's gateway, and
 * cleanUp disposes the timers and sockets after each test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Calderix.Communication;
using Calderix.Communication.Commands;
using Calderix.Communication.Types;
using Calderix.GUI;
using Xunit;
using static CalveZa.Tests.TestUi;

namespace CalveZa.Tests
{
    /// <summary>
    /// The dialogs as the main window opens them: its own menu and event handlers run on a main
    /// window holding only the parts they use (the views, devices, com), and a timer plays the
    /// user in the modal dialog.
    /// </summary>
    public class DialogTests : IDisposable
    {
        /// <summary>
        /// Instance and NonPublic reach MainWindow's private fields and handlers; static members
        /// are not found with these flags.
        /// </summary>
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly Dict dict = new Dict("ENU");
        private readonly MainWindow window;
        private readonly ConcurrentDictionary<int, CalderixDevice> devices = new ConcurrentDictionary<int, CalderixDevice>();
        private readonly Form parent = new Form();
        /// <summary>
        /// xUnit builds a new instance per test, so this list only holds what the current test
        /// registered.
        /// </summary>
        private readonly List<IDisposable> cleanUp = new List<IDisposable>();

        public DialogTests()
        {
            // No constructor runs, so every field is null until set() fills it, and any handler
            // touching an unset field throws.
            window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            // Stops the Form finalizer from running on an object whose constructor never ran.
            GC.SuppressFinalize(window);
            set("dict", dict);
            set("devices", devices);
            set("lockObject", new object());
            // as wide as the main window's view windows; the views split off 600 pixels
            parent.Width = 1200;
        }

        public void Dispose()
        {
            foreach (IDisposable d in cleanUp)
                d.Dispose();
            parent.Dispose();
        }

        private void set(string field, object value)
        {
            // A renamed field gives null from GetField, so the test fails here rather than
            // silently skipping the assignment.
            typeof(MainWindow).GetField(field, All).SetValue(window, value);
        }

        private T get<T>(string field)
        {
            return (T)typeof(MainWindow).GetField(field, All).GetValue(window);
        }

        private void call(string method, params object[] args)
        {
            // Exceptions from the handler arrive wrapped in TargetInvocationException.
            typeof(MainWindow).GetMethod(method, All).Invoke(window, args);
        }

        private Delegate handler(Type type, string method)
        {
            // CreateDelegate throws if the handler's signature does not match the delegate type.
            return Delegate.CreateDelegate(type, window, typeof(MainWindow).GetMethod(method, All));
        }

        /// <summary>
        /// Runs act on the dialog of type T once it is shown; message boxes on the way are
        /// confirmed.
        /// </summary>
        private void onDialog<T>(Action<T> act) where T : Form
        {
            // The timer ticks on this thread, and the modal dialog's message loop keeps those
            // ticks running while the handler is blocked in ShowDialog.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            bool done = false;
            timer.Tick += (s, e) =>
            {
                // The list is copied first, because closing a form changes OpenForms while it is
                // being enumerated.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name.Contains("MessageBox"))
                        f.Close();
                }
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                // done limits act to a single run; later ticks only close message boxes until
                // Dispose stops the timer.
                if (!done && dialog != null)
                {
                    done = true;
                    act(dialog);
                }
            };
            timer.Start();
            cleanUp.Add(timer);
        }

        private CalderixDevice addAmplifier(CalderixCom com, int deviceAddr)
        {
            Stream xml = typeof(MainWindow).Assembly.GetManifestResourceStream("CalveZa.devices.device0300.xml");
            // Because AddOfflineDevice registers the id with com, com.IsDeviceAddrFree reports it
            // as taken.
            CalderixDevice amp = new CalderixDevice(new XmlTextReader(xml), com, com.AddOfflineDevice(deviceAddr, 0x0300), 0, 0, false, dict);
            // Readback and Changed are cleared so that later checks of Changed see only what the
            // handler under test did.
            foreach (DataType d in amp.Data)
            {
                d.Readback = false;
                d.Changed = false;
            }
            // TryAdd returns false for an id already present, leaving the first device in place.
            devices.TryAdd(deviceAddr, amp);
            return amp;
        }

        /// <summary>
        /// Device > Add offline device: the dialog lists the types of the device XMLs by series
        /// and the free ids; the chosen D-2.750 at id 7 becomes a device in the device list and
        /// the views, and id 7 is not offered a second time.
        /// </summary>
        [Fact]
        public void AddOfflineDeviceAddsTheChosenTypeAtTheChosenAddress()
        {
            // the Add handler reads speaker.dat where the program's start copies it from its Speaker folder
            string speakerDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Calderix Audio AG", "Speaker");
            Directory.CreateDirectory(speakerDir);
            // Overwriting lets the copy succeed when speaker.dat is already there from an earlier
            // run.
            File.Copy(Path.Combine(Path.GetDirectoryName(new Uri(typeof(MainWindow).Assembly.CodeBase).LocalPath), "Speaker", "speaker.dat"), Path.Combine(speakerDir, "speaker.dat"), true);
            CalderixCom com = new CalderixCom("CalveZaTests", false);
            GuiPanel deviceView = new GuiPanel(true);
            set("com", com);
            set("deviceList", new DeviceList(dict, false));
            set("guiDeviceView", deviceView);
            set("channelView", new ChannelView(parent, devices, dict));
            set("inputsView", Activator.CreateInstance(typeof(MainWindow).Assembly.GetType("CalveZa.InputsView"), All, null, new object[] { parent, devices, dict }, null));
            set("speakers", new Speakers(parent, new GuiPanel(true), devices, dict));
            // It starts as true, so the assertion fails if the dialog callback never ran.
            bool offeredAgain = true;

            onDialog<AddOfflineDevice>(dialog =>
            {
                TreeView types = find<TreeView>(dialog, "treeViewDevices");
                ComboBox ids = find<ComboBox>(dialog, "comboBoxId");
                // Single throws if the series or the type is missing or listed twice.
                types.SelectedNode = types.Nodes.Cast<TreeNode>().Single(n => n.Text == "D-Series").Nodes.Cast<TreeNode>().Single(n => n.Text == "D-2.750");
                ids.SelectedItem = 7;
                find<Button>(dialog, "buttonAdd").PerformClick();
                // The list is read after Add, so it shows the ids still offered.
                offeredAgain = ids.Items.Contains(7);
                // Closing ends the modal loop, and only then does menu_AddOfflineDevice return.
                dialog.Close();
            });
            call("menu_AddOfflineDevice", null, EventArgs.Empty);

            // The indexer throws KeyNotFoundException if no device was added at id 7.
            CalderixDevice device = devices[7];
            Assert.Equal(0x0300, device.Status.DeviceClass);
            Assert.Equal("D-2.750", device.Status.DeviceName);
            Assert.Contains(device.Widgets[0], deviceView.AllWidgets);
            Assert.False(offeredAgain);
            Assert.False(com.IsDeviceAddrFree(7));
        }

        /// <summary>
        /// Device list > Change Calderix-Net id on the device at id 1: the id picked in the dialog
        /// goes out in the DeviceSetNewAddress frame to id 1 (through a UDP node on 127.0.0.1
        /// whose gateway is a socket of the test).
        /// </summary>
        [Fact]
        public void ChangeDeviceAddrSendsTheNewAddress()
        {
            // Port 0 binds to a free loopback port, which the config below names as the node's
            // remote port.
            UdpClient gateway = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            cleanUp.Add(gateway);
            string config = Path.Combine(Path.GetTempPath(), "calteza_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(config,
                "<calteza_config discover=\"false\" discover_address=\"127.0.0.1\">" +
                "<node plugin=\"UDP\" active=\"true\" description=\"Rack\" timeout_offset=\"40\">" +
                "<remote_host>127.0.0.1</remote_host><remote_port>" + ((IPEndPoint)gateway.Client.LocalEndPoint).Port + "</remote_port>" +
                "</node></calteza_config>");
            CalderixCom com = new CalderixCom("CalveZaTests", false);
            com.ConfigFileName = config;
            com.Open();
            try
            {
                CalderixDevice amp = addAmplifier(com, 1);
                DeviceList deviceList = new DeviceList(dict, false);
                deviceList.AddDevice(amp.Status);
                set("com", com);
                set("deviceAddrChangeList", new ConcurrentDictionary<int, DeviceScan.DeviceAddrChangeInformation>());
                deviceList.ChangeId += (DeviceChangeIdEventHandler)handler(typeof(DeviceChangeIdEventHandler), "guiDeviceList_ChangeId");
                // The menu item acts on the selected row, and row 0 is the only device, id 1.
                field<DataGridView>(deviceList, "grid").Rows[0].Selected = true;

                onDialog<ChangeDeviceAddr>(dialog =>
                {
                    find<ComboBox>(dialog, "comboBoxId").SelectedItem = 9;
                    find<Button>(dialog, "buttonOk").PerformClick();
                });
                // This shows ChangeDeviceAddr modally and returns once OK has been pressed.
                typeof(DeviceList).GetMethod("menuItemCalteZaId_Click", All).Invoke(deviceList, new object[] { null, EventArgs.Empty });

                // With the timeout, Receive throws a SocketException instead of hanging if no
                // frame arrives.
                gateway.Client.ReceiveTimeout = 5000;
                FdcpAcknowledgeEventArgs frame;
                // Frames that do not parse, or that carry another command, are skipped until
                // DeviceSetNewAddress comes.
                do
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    frame = Fdcp.ParseFrame(gateway.Receive(ref from));
                }
                while (frame == null || frame.Command != CommandId.DeviceSetNewAddress);

                Assert.Equal(1, frame.RemoteAddr);
                // The first payload byte carries the new id, 9, chosen in the dialog.
                Assert.Equal(9, frame.ReceivedBytes[0]);
            }
            finally
            {
                // Runs even when an assertion fails, so com is closed and the temp config removed.
                com.Close();
                File.Delete(config);
            }
        }

        /// <summary>
        /// Device list > Load presets: the preset picked in GroupPreset is the one the device is
        /// told to load.
        /// </summary>
        [Fact]
        public void GroupPresetNumberIsTheOneLoaded()
        {
            // com is never opened, so commands only mark data as changed and nothing is sent.
            CalderixCom com = new CalderixCom("CalveZaTests", false);
            CalderixDevice amp = addAmplifier(com, 1);

            onDialog<GroupPreset>(dialog =>
            {
                DataGridView grid = find<Panel>(dialog, "panelDataGrid").Controls.OfType<DataGridView>().Single();
                // Row 11 counted from 0 is the twelfth preset, which is why preset 12 is expected.
                grid.CurrentCell = grid[0, 11];
                find<Button>(dialog, "buttonOk").PerformClick();
            });
            call("deviceList_LoadPresets", null, new DevicesActionEventArgs(new List<int> { 1 }));

            CurrentPreset preset = amp.Data.OfType<CurrentPreset>().Single();
            Assert.Equal(12, preset.Nr);
            // addAmplifier cleared Changed, so true here comes only from the load request.
            Assert.True(preset.Changed);
        }

        /// <summary>
        /// Group > Add volume group with the two outputs of a device checked: the new group is on
        /// the group view, and its "+1 dB" button raises both output volumes by 1 dB.
        /// </summary>
        [Fact]
        public void NewVolumeGroupDrivesItsMembersVolumes()
        {
            CalderixCom com = new CalderixCom("CalveZaTests", false);
            CalderixDevice amp = addAmplifier(com, 1);
            GuiPanel groupView = new GuiPanel(400, 400);
            Groups groups = new Groups(new ChannelView(parent, devices, dict), devices, new GfxLoader(), dict);
            set("groups", groups);
            set("guiGroupView", groupView);
            // Without this wiring, the new group would not be drawn onto groupView and the
            // Contains check would fail.
            groups.Redraw += (EventHandler)handler(typeof(EventHandler), "groups_Redraw");
            List<Volume> outputs = amp.Data.OfType<Volume>().Where(v => v.ChannelType == ChannelType.Output).ToList();
            // Every non-output volume is collected to check that the group left it untouched.
            List<Volume> others = amp.Data.OfType<Volume>().Where(v => !outputs.Contains(v)).ToList();
            // Only the first output's gain is read, so both outputs must start at the same gain
            // for the check below.
            double before = outputs[0].Gain;

            onDialog<AddGroupDialog>(dialog =>
            {
                TreeView tree = field<TreeView>(dialog, "treeViewDevices");
                // The tree is three levels deep (device, kind, channel), and each channel node's
                // Tag holds its Volume.
                foreach (TreeNode device in tree.Nodes)
                    foreach (TreeNode kind in device.Nodes)
                        foreach (TreeNode channel in kind.Nodes)
                            channel.Checked = outputs.Contains(channel.Tag);
                find<Button>(dialog, "btnOK").PerformClick();
            });
            call("menu_AddVolumeGroup", null, EventArgs.Empty);

            GuiVolumeGroupWidget group = Assert.IsType<GuiVolumeGroupWidget>(Assert.Single(groups.Elements));
            Assert.Contains(group, groupView.AllWidgets);
            // OnMouseDown and OnMouseUp are protected on Control, so the click is delivered
            // through reflection to the panel.
            MethodInfo mouse = typeof(Control).GetMethod("OnMouseDown", All, null, new[] { typeof(MouseEventArgs) }, null);
            MethodInfo mouseUp = typeof(Control).GetMethod("OnMouseUp", All, null, new[] { typeof(MouseEventArgs) }, null);
            // The point 70, 60 pixels inside the group's top-left corner is where the test expects
            // its "+1 dB" button.
            MouseEventArgs up1dB = new MouseEventArgs(MouseButtons.Left, 1, group.X + 70, group.Y + 60, 0);
            mouse.Invoke(groupView, new object[] { up1dB });
            mouseUp.Invoke(groupView, new object[] { up1dB });

            // Checking the count keeps Assert.All from passing on an empty list.
            Assert.Equal(2, outputs.Count);
            // Compared to one decimal place, for example -10 before gives -9 after.
            Assert.All(outputs, v => Assert.Equal(before + 1, v.Gain, 1));
            Assert.All(outputs, v => Assert.True(v.Changed));
            Assert.All(others, v => Assert.False(v.Changed));
        }
    }
}
