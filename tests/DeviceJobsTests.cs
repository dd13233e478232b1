using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.GUI;
using CalveZa.Stubs;
using Xunit;
using static CalveZa.Tests.TestUi;

namespace CalveZa.Tests
{
    /// <summary>
    /// Device jobs (scan, device list, device view) as a user runs them, against amplifier
    /// stand-ins of stubs/Amplifier on free ports of 127.0.0.1, each reached through a UDP node.
    /// </summary>
    public class DeviceJobsTests : IDisposable
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly Dict dict = new Dict("ENU");
        private readonly List<AmplifierStandIn> standIns = new List<AmplifierStandIn>();
        private readonly string config = Path.Combine(Path.GetTempPath(), "calteza_" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly CalderixCom com = new CalderixCom("CalveZaTests", true);

        public void Dispose()
        {
            com.Close();
            foreach (AmplifierStandIn standIn in standIns)
                standIn.Dispose();
            File.Delete(config);
        }

        /// <summary>
        /// Opens com with one UDP node for each stand-in, each holding devices of the class at
        /// the addresses given.
        /// </summary>
        private void open(int deviceClass, params int[][] addrsPerStandIn)
        {
            string nodes = "";
            foreach (int[] addrs in addrsPerStandIn)
            {
                AmplifierStandIn standIn = new AmplifierStandIn(0, addrs.Select(a => new StandInDevice(a, deviceClass)), false);
                standIns.Add(standIn);
                nodes += "<node plugin=\"UDP\" active=\"true\" description=\"Rack " + standIns.Count + "\">" +
                    "<remote_host>127.0.0.1</remote_host><remote_port>" + standIn.Port + "</remote_port></node>";
            }
            File.WriteAllText(config, "<calteza_config discover=\"false\" discover_address=\"127.0.0.1\">" + nodes + "</calteza_config>");
            com.ConfigFileName = config;
            com.Open();
        }

        /// <summary>
        /// Runs show (which shows a modal form) on an STA thread; act is called every 50 ms with
        /// the open form of type T until show returns.
        /// </summary>
        private static void runModal<T>(Action show, Action<T> act) where T : Form
        {
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                try
                {
                    timer.Interval = 50;
                    timer.Tick += (s, e) =>
                    {
                        T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                        if (form != null)
                            act(form);
                    };
                    timer.Start();
                    show();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                timer.Dispose();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(30000), typeof(T).Name + " did not close");
            Assert.Null(error);
        }

        private ComDeviceStatus scan(int deviceAddr)
        {
            ComDeviceStatus found = null;
            com.NewDevice += (s, e) => found = e.DeviceStatus;
            com.Query(deviceAddr, deviceAddr);
            waitFor(() => found != null);
            Assert.NotNull(found);
            return found;
        }

        /// <summary>
        /// A D-2.750 view of the device, read back from it.
        /// </summary>
        private CalderixDevice amplifier(ComDeviceStatus status)
        {
            Stream xml = typeof(MainWindow).Assembly.GetManifestResourceStream("CalveZa.devices.device0300.xml");
            CalderixDevice amp = new CalderixDevice(new XmlTextReader(xml), com, status, 0, 0, true, dict);
            waitFor(() => amp.Data.All(d => !d.Readback || d is PresetName || d is SpeakerPresetName));
            return amp;
        }

        /// <summary>
        /// Device > Scan with two nodes whose devices answer at id 3: the scan dialog warns of the
        /// collision, also when the second node is still busy with the ids before when the first
        /// one has answered.
        /// </summary>
        [Fact]
        public void ScanWarnsOfTwoDevicesAnsweringOneId()
        {
            open(0x0300, new[] { 1, 2, 3 }, new[] { 3 });
            DeviceScan dialog = new DeviceScan(com, dict, false);
            dialog.FromDeviceAddr = 1;
            dialog.ToDeviceAddr = 3;
            Label collision = field<Label>(dialog, "labelCollision");
            DateTime idleSince = DateTime.MaxValue;

            runModal<DeviceScan>(() => dialog.ShowDialog(), form =>
            {
                if (com.GetQueryCount() > 0)
                    idleSince = DateTime.MaxValue;
                else if (idleSince == DateTime.MaxValue)
                    idleSince = DateTime.Now;
                else if (DateTime.Now - idleSince > TimeSpan.FromMilliseconds(2000))
                    form.DialogResult = DialogResult.Cancel;
            });

            Assert.Equal(string.Format(dict.Get(302), 3), collision.Text);
        }

        /// <summary>
        /// Device list > Rename: OK stays off while the name is empty; the name typed then is
        /// the device's alias on the device.
        /// </summary>
        [Fact]
        public void RenameFromTheDeviceListNamesTheDevice()
        {
            open(0x0300, new[] { 5 });
            ComDeviceStatus status = scan(5);
            CalderixDevice amp = amplifier(status);
            Assert.Equal("", amp.Alias.Name);
            MainWindow window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            GC.SuppressFinalize(window);
            ConcurrentDictionary<int, CalderixDevice> devices = new ConcurrentDictionary<int, CalderixDevice>();
            devices.TryAdd(5, amp);
            typeof(MainWindow).GetField("devices", All).SetValue(window, devices);
            typeof(MainWindow).GetField("dict", All).SetValue(window, dict);
            bool okWithEmptyName = true;

            runModal<EditName>(
                () => typeof(MainWindow).GetMethod("deviceList_Rename", All).Invoke(window, new object[] { null, new DeviceActionEventArgs(5) }),
                form =>
                {
                    TextBox name = field<TextBox>(form, "textBoxName");
                    Button ok = field<Button>(form, "buttonOk");
                    if (name.Text == "")
                    {
                        okWithEmptyName = ok.Enabled;
                        name.Text = "Stage left";
                    }
                    else
                        ok.PerformClick();
                });
            waitFor(() => !amp.Alias.Changed && com.IsDeviceFifoReadyForNewCommands(5));
            amp.PrepareToRemove();

            CalderixDevice reread = amplifier(status);
            reread.PrepareToRemove();
            Assert.False(okWithEmptyName);
            Assert.Equal("Stage left", reread.Alias.Name);
        }

        /// <summary>
        /// Device view, Controls window: with both link switches pressed by Ctrl+click, raising
        /// channel 1 by 6 dB raises channel 2 by 6 dB, and the device holds both.
        /// </summary>
        [Fact]
        public void LinkedChannelFollowsTheVolumeChange()
        {
            open(0x0300, new[] { 4 });
            ComDeviceStatus status = scan(4);
            CalderixDevice amp = amplifier(status);
            Volume[] volumes = amp.Data.OfType<Volume>().Where(v => v.ChannelType == ChannelType.Output).OrderBy(v => v.Channel).ToArray();
            volumes[1].Gain = -10;
            waitFor(() => !volumes[1].Changed && com.IsDeviceFifoReadyForNewCommands(4));
            GuiWidget controls = amp.Widgets.Single(w => w.Name == "Controls");
            MethodInfo mouseDown = typeof(LinkSwitch).GetMethod("MouseDown", All);
            foreach (LinkSwitch link in ((List<GuiElementBase>)typeof(GuiWidget).GetProperty("Children", All).GetValue(controls)).OfType<LinkSwitch>())
                mouseDown.Invoke(link, new object[] { System.Drawing.Point.Empty, MouseButtons.Left, Keys.Control });

            volumes[0].Gain += 6;
            waitFor(() => !volumes[0].Changed && !volumes[1].Changed && com.IsDeviceFifoReadyForNewCommands(4));
            amp.PrepareToRemove();

            CalderixDevice reread = amplifier(status);
            Volume[] read = reread.Data.OfType<Volume>().Where(v => v.ChannelType == ChannelType.Output).OrderBy(v => v.Channel).ToArray();
            reread.PrepareToRemove();
            Assert.Equal(new[] { 6.0, -4.0 }, read.Select(v => v.Gain));
        }
    }
}
