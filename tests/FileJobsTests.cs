using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.Focus;
using Calderix.GUI;
using Calderix.Remote;
using Calderix.SpeakerArray;
using Xunit;

namespace CalveZa.Tests
{
    /// <summary>
    /// The File menu as the main window runs it: its handlers on a main window holding the views,
    /// com and two offline devices of different classes (D-2.750 at id 1, XT-33 at id 3), and a
    /// timer playing the user in the file dialogs, the device selection and the project dialog.
    /// </summary>
    public class FileJobsTests : IDisposable
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly Dict dict = new Dict("ENU");
        private readonly MainWindow window;
        private readonly ConcurrentDictionary<int, CalderixDevice> devices = new ConcurrentDictionary<int, CalderixDevice>();
        private readonly CalderixCom com = new CalderixCom("CalveZaTests", false);
        private readonly Form parent = new Form();
        private readonly FocusLinePanel focusLine;
        private readonly Speakers speakers;
        private readonly Groups groups;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "calveza_files_" + Guid.NewGuid().ToString("N"));
        private readonly Queue<Func<bool>> user = new Queue<Func<bool>>();
        private readonly List<string> unexpected = new List<string>();
        private DateTime waitingSince = DateTime.Now;
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        public FileJobsTests()
        {
            Directory.CreateDirectory(dir);
            window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            GC.SuppressFinalize(window);
            parent.Width = 1200;
            focusLine = new FocusLinePanel(parent, false);
            ChannelView channelView = new ChannelView(parent, devices, dict);
            GuiPanel speakerView = new GuiPanel(true);
            GfxLoader skin = new GfxLoader();
            speakers = new Speakers(parent, speakerView, devices, dict);
            groups = new Groups(channelView, devices, skin, dict);
            set("dict", dict);
            set("devices", devices);
            set("lockObject", new object());
            set("run", true);
            set("com", com);
            set("skin", skin);
            set("focusLine", focusLine);
            set("deviceList", new DeviceList(dict, false));
            set("guiDeviceView", new GuiPanel(true));
            set("guiSpeakerView", speakerView);
            set("guiGroupView", new GuiPanel(true));
            set("channelView", channelView);
            set("inputsView", Activator.CreateInstance(typeof(MainWindow).Assembly.GetType("CalveZa.InputsView"), All, null, new object[] { parent, devices, dict }, null));
            set("speakers", speakers);
            set("groups", groups);
            set("saveProjectDialog", new SaveFileDialog { InitialDirectory = dir });
            set("loadProjectDialog", new OpenFileDialog { InitialDirectory = dir });
            set("exportPresetDialog", new SaveFileDialog { InitialDirectory = dir });
            set("importPresetFileDialog", new OpenFileDialog { InitialDirectory = dir });
            speakers.CombineSpeaker += (SpeakerCombineEventHandler)Delegate.CreateDelegate(typeof(SpeakerCombineEventHandler), window, typeof(MainWindow).GetMethod("speakers_CombineSpeaker", All));
            addDevice(1, 0x0300);
            addDevice(3, 0x0500);

            // every 50 ms the next step of the user is tried; a step is done when it found its
            // dialog. A dialog nobody expects (or a step waiting 10 s) is closed and noted, so no
            // modal dialog stays open. It is started by the first step, on the test's thread.
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                if (user.Count > 0 && user.Peek()())
                {
                    user.Dequeue();
                    waitingSince = DateTime.Now;
                }
                else if (user.Count == 0 || DateTime.Now - waitingSince > TimeSpan.FromSeconds(10))
                {
                    user.Clear();
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                    {
                        unexpected.Add(f.Text);
                        f.Close();
                    }
                }
            };
        }

        public void Dispose()
        {
            timer.Dispose();
            ((System.Windows.Forms.Timer)typeof(MasterPanel).GetField("timer1", All).GetValue(focusLine)).Stop();
            foreach (CalderixDevice device in devices.Values)
                device.PrepareToRemove();
            parent.Dispose();
            Directory.Delete(dir, true);
        }

        private void set(string field, object value)
        {
            typeof(MainWindow).GetField(field, All).SetValue(window, value);
        }

        private void call(string method, params object[] args)
        {
            typeof(MainWindow).GetMethod(method, All).Invoke(window, args);
        }

        private void addDevice(int deviceAddr, int deviceClass)
        {
            call("addDevice", com.AddOfflineDevice(deviceAddr, deviceClass), false, true);
        }

        private T data<T>(int deviceAddr, int channel) where T : DataType
        {
            return devices[deviceAddr].Data.OfType<T>().First(d => d.Channel == channel && d.ChannelType == ChannelType.Output);
        }

        /// <summary>
        /// The user types path into the file dialog the window field holds and presses its
        /// Open/Save button.
        /// </summary>
        private void typeFileName(string dialogField, string path)
        {
            FileDialog dialog = (FileDialog)typeof(MainWindow).GetField(dialogField, All).GetValue(window);
            step(() =>
            {
                Form form = (Form)typeof(FileDialog).GetField("form", All).GetValue(dialog);
                if (form == null || !form.Visible)
                    return false;
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", All).GetValue(dialog)).Text = path;
                ((Button)typeof(FileDialog).GetField("openSaveButton", All).GetValue(dialog)).PerformClick();
                return true;
            });
        }

        private void step(Func<bool> act)
        {
            user.Enqueue(act);
            timer.Start();
        }

        private void inDialog<T>(Action<T> act) where T : Form
        {
            step(() =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                    return false;
                act(dialog);
                return true;
            });
        }

        /// <summary>
        /// "Not all values have been read back" (offline devices never are): OK, save anyway.
        /// </summary>
        private void confirmMessageBox()
        {
            step(() =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name.Contains("MessageBox"));
                if (box != null)
                    box.DialogResult = DialogResult.OK;
                return box != null;
            });
        }

        private void selectDevices(params int[] deviceAddrs)
        {
            inDialog<SelectDevice>(dialog =>
            {
                DataGridView grid = (DataGridView)dialog.Controls.Find("grid", true).Single();
                foreach (DataGridViewRow row in grid.Rows)
                    row.Selected = deviceAddrs.Contains((int)row.Cells[0].Value);
                ((Button)dialog.Controls.Find("buttonOk", true).Single()).PerformClick();
            });
        }

        /// <summary>
        /// File > Save project as, then File > Load project of that file with devices, layout and
        /// data: the devices come back new at their ids and classes, with the changed volume and
        /// channel name, the volume group over their volumes and the sub-array stack.
        /// </summary>
        [Fact]
        public void SavedProjectLoadsBackWithDevicesValuesGroupsAndStacks()
        {
            data<Volume>(1, 1).Gain = -3;
            data<ChannelName>(3, 1).Name = "Line A";
            VolumeGroupData front = new VolumeGroupData("Front", 20, 20);
            front.AddFunction(new VolumeFunctionData(1, 2, ChannelType.Output));
            front.AddFunction(new VolumeFunctionData(3, 1, ChannelType.Output));
            MethodInfo volumeGroup = typeof(MainWindow).GetMethod("loadVolumeGroupWidget", All);
            groups.Add((GuiWidget)volumeGroup.Invoke(window, new object[] { front }));
            speakers.SetSpeakerStacks(new List<SpeakerCombineEventArgs> { new SpeakerCombineEventArgs(new List<CombinedSpeaker> { new CombinedSpeaker(1, 1), new CombinedSpeaker(1, 2) }, 2) }, SpeakerCombineTrigger.User);
            CalderixDevice before = devices[1];
            string file = Path.Combine(dir, "show.fap");

            confirmMessageBox();
            typeFileName("saveProjectDialog", file);
            call("menu_SaveProjectAs", null, EventArgs.Empty);
            data<Volume>(1, 1).Gain = 0;
            typeFileName("loadProjectDialog", file);
            inDialog<LoadProjectDialog>(dialog =>
            {
                ((CheckBox)dialog.Controls.Find("checkBoxLoadData", true).Single()).Checked = true;
                ((Button)dialog.Controls.Find("buttonOk", true).Single()).PerformClick();
            });
            call("menu_LoadProject", null, EventArgs.Empty);
            call("loadProject");    // the control thread's turn

            Assert.Equal(new[] { 1, 3 }, devices.Keys.OrderBy(k => k));
            Assert.NotSame(before, devices[1]);
            Assert.Equal(0x0500, devices[3].Status.DeviceClass);
            Assert.Equal(-3, data<Volume>(1, 1).Gain, 1);
            Assert.Equal("Line A", data<ChannelName>(3, 1).Name);
            GuiVolumeGroupWidget group = Assert.IsType<GuiVolumeGroupWidget>(Assert.Single(groups.Elements));
            Assert.Equal("Front", ((GuiWidget)group).Text);
            Assert.Equal(new DataType[] { data<Volume>(1, 2), data<Volume>(3, 1) }, group.ConnectedDataList);
            SpeakerCombineEventArgs stack = Assert.Single(speakers.GetSpeakerStacks());
            Assert.Equal(2, stack.Distance);
            Assert.Equal(new[] { "1/1", "1/2" }, stack.List.Select(s => s.Id + "/" + s.Channel));
            Assert.Empty(unexpected);
        }

        /// <summary>
        /// File > Load project of an .fproj of the older program: its valid devices (id 1 to 254,
        /// known name) are created at their ids with the classes its names give, and with its
        /// volumes (decimal comma) and channel names.
        /// </summary>
        [Fact]
        public void FprojLoadsItsDevicesAndValues()
        {
            string file = Path.Combine(dir, "venue.fproj");
            File.WriteAllText(file,
                "<?xml version=\"1.0\"?><fdsp>" +
                "<device id=\"4\" name=\"d2750\" alias=\"D-2.750\"><channel nr=\"2\" name=\"Front R\" />" +
                "<controls><gain channel=\"2\" gain=\"-2,5\" mute=\"1\" /></controls></device>" +
                "<device id=\"7\" name=\"atop\" alias=\"XT-33 active\"><controls><gain channel=\"1\" gain=\"-7\" mute=\"1\" /></controls></device>" +
                "<device id=\"0\" name=\"d2750\" alias=\"D-2.750\" />" +
                "</fdsp>");

            typeFileName("loadProjectDialog", file);
            inDialog<LoadProjectDialog>(dialog =>
            {
                // Change Calderix-Net ID of device 4 (an .fproj has no groups) to 5, in its own
                // modal dialog
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 50 };
                answer.Tick += (s, e) =>
                {
                    ChangeDeviceAddr change = Application.OpenForms.OfType<ChangeDeviceAddr>().FirstOrDefault(f => f.Visible);
                    if (change == null)
                        return;
                    answer.Stop();
                    ((ComboBox)change.Controls.Find("comboBoxId", true).Single()).SelectedItem = 5;
                    ((Button)change.Controls.Find("buttonOk", true).Single()).PerformClick();
                };
                answer.Start();
                ((DataGridView)typeof(LoadProjectDialog).GetField("grid", All).GetValue(dialog)).Rows[0].Selected = true;
                try
                {
                    typeof(LoadProjectDialog).GetMethod("menuItemCalteZaId_Click", All).Invoke(dialog, new object[] { null, EventArgs.Empty });
                }
                catch (TargetInvocationException failure)
                {
                    unexpected.Add(failure.InnerException.Message);
                }
                answer.Dispose();
                ((CheckBox)dialog.Controls.Find("checkBoxLoadData", true).Single()).Checked = true;
                ((Button)dialog.Controls.Find("buttonOk", true).Single()).PerformClick();
            });
            call("menu_LoadProject", null, EventArgs.Empty);
            call("loadProject");

            Assert.Equal(new[] { 5, 7 }, devices.Keys.OrderBy(k => k));
            Assert.Equal(0x0300, devices[5].Status.DeviceClass);
            Assert.Equal(0x0500, devices[7].Status.DeviceClass);
            Assert.Equal("XT-33 active", devices[7].Alias.Name);
            Assert.Equal(-2.5, data<Volume>(5, 2).Gain, 1);
            Assert.Equal("Front R", data<ChannelName>(5, 2).Name);
            Assert.Equal(-7, data<Volume>(7, 1).Gain, 1);
            Assert.Empty(unexpected);
        }

        /// <summary>
        /// File > Import preset of an .fdsp into the D-2.750: its names, volumes, equaliser,
        /// delay and crossover land on the device's outputs, marked for sending; the XT-33 that
        /// was not selected keeps its values.
        /// </summary>
        [Fact]
        public void FdspImportsIntoTheSelectedDevice()
        {
            string file = Path.Combine(dir, "fills.fdsp");
            File.WriteAllText(file,
                "<?xml version=\"1.0\"?><fdsp><device id=\"1\" name=\"d2750\" alias=\"D-2.750\">" +
                "<channel nr=\"1\" name=\"Fill L\" />" +
                "<controls><gain channel=\"1\" gain=\"-6,5\" mute=\"1\" inv=\"1\" /></controls>" +
                "<equalizer><filter channel=\"1\" nr=\"2\" gain=\"4,5\" freq=\"2000\" q=\"1,5\" on=\"1\" /></equalizer>" +
                "<delay><time channel=\"2\" delaytime=\"3,25\" enabled=\"1\" /></delay>" +
                "<xover><highpass channel=\"1\" freq=\"80\" enabled=\"1\" /></xover>" +
                "</device></fdsp>");
            double lineVolume = data<Volume>(3, 1).Gain;

            typeFileName("importPresetFileDialog", file);
            selectDevices(1);
            call("menu_ImportPreset", null, EventArgs.Empty);

            Assert.Equal("Fill L", data<ChannelName>(1, 1).Name);
            Volume volume = data<Volume>(1, 1);
            Assert.Equal(-6.5, volume.Gain, 1);
            Assert.False(volume.On);
            Assert.True(volume.Inv);
            Assert.True(volume.Changed);
            Filter filter = devices[1].Data.OfType<Filter>().Single(f => f.Channel == 1 && f.FunctionIndex == 2 && f.ChannelType == ChannelType.Output);
            Assert.Equal(2000, filter.Freq);
            Assert.Equal(4.5, filter.Gain, 1);
            Assert.True(filter.On);
            SystemDelay delay = data<SystemDelay>(1, 2);
            Assert.Equal(3.25, delay.Delay, 2);
            Assert.True(delay.On);
            Assert.Equal(lineVolume, data<Volume>(3, 1).Gain);
            Assert.Empty(unexpected);
        }

        /// <summary>
        /// File > Export preset of the D-2.750 writes a .prst under the name the window offers;
        /// File > Import preset of it into both devices after the D-2.750 was changed brings its
        /// volume and channel name back, and gives the XT-33 the matching output values (its
        /// device has no link group for the preset's link buffer).
        /// </summary>
        [Fact]
        public void ExportedPresetImportsBack()
        {
            data<Volume>(1, 1).Gain = -4;
            data<ChannelName>(1, 2).Name = "Sub";
            string file = Path.Combine(dir, "amp.prst");

            selectDevices(1);
            confirmMessageBox();
            typeFileName("exportPresetDialog", file);
            call("menu_ExportPreset", null, EventArgs.Empty);
            data<Volume>(1, 1).Gain = 2;
            data<ChannelName>(1, 2).Name = "Other";
            typeFileName("importPresetFileDialog", file);
            selectDevices(1, 3);
            call("menu_ImportPreset", null, EventArgs.Empty);

            Assert.StartsWith("<?xml", File.ReadAllText(file).TrimStart('\uFEFF'));
            Assert.Equal(-4, data<Volume>(1, 1).Gain, 1);
            Assert.Equal("Sub", data<ChannelName>(1, 2).Name);
            Assert.Equal(-4, data<Volume>(3, 1).Gain, 1);
            Assert.Empty(unexpected);
        }
    }
}
