/*
 * Drives a FocusLinePanel hosted in a shown form and hands it, for each device, a list of focus
 * data objects that the test keeps in its own dictionary, so every check reads the objects the
 * panel changed in place. User input goes through reflection: the panel's private controls are
 * fetched from MasterPanel fields, protected Control handlers are invoked, and the message loop is
 * pumped so the panel's once-a-second timer can run. File dialogs and message boxes are answered
 * by WinForms timers that tick inside their modal loops. Each test adds a device first, then
 * selects it before editing, because the edit boxes act on the selected device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.Focus;
using Calderix.SpeakerArray;
using Xunit;

namespace CalveZa.Tests
{
    /// <summary>
    /// The focus view as MainWindow builds it: a FocusLinePanel in its window, line-focus devices
    /// handed over with their focus data (MainWindow.focusLineAddDevice), stacks from the speaker
    /// view.
    /// </summary>
    public class FocusTests : IDisposable
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly Form form = new Form();
        private readonly FocusLinePanel panel;
        /// <summary>
        /// Each list is the one passed to panel.AddDevice, so the test's assertions rely on the
        /// panel writing into these objects and not into copies.
        /// </summary>
        private readonly Dictionary<int, List<DataType>> devices = new Dictionary<int, List<DataType>>();

        public FocusTests()
        {
            // Mono's file dialogs open on the desktop folder and stop with a message box where it is missing.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            panel = new FocusLinePanel(form, false);
            form.Show();
        }

        public void Dispose()
        {
            // Stops timer1 before the form closes, so no further tick reaches a panel whose form
            // is gone.
            field<System.Windows.Forms.Timer>("timer1").Stop();
            form.Close();
        }

        /// <summary>
        /// An offline line-focus device with 16 focus speakers, with the data CalderixDevice makes
        /// for it (device XML focus="16", steering parameters 1..10 of both beams).
        /// </summary>
        private void addDevice(int deviceAddr)
        {
            // Builds 2 × (10 + 16 + 16) + 1 = 85 objects: per beam the steering parameters 1..10
            // and a delay and a line gain for each of the 16 speakers, then one StackMate at
            // channel 0.
            List<DataType> data = new List<DataType>();
            for (int ch = 1; ch <= 2; ch++)
            {
                for (int fkt = 1; fkt <= 10; fkt++)
                {
                    data.Add(new LineFocusParameters(deviceAddr, ch, fkt, 0, 0));
                }
                for (int spk = 1; spk <= 16; spk++)
                {
                    data.Add(new FocusDelay(deviceAddr, ch, spk, 0.0));
                    data.Add(new FocusGainLine(deviceAddr, ch, spk, 0.0));
                }
            }
            data.Add(new StackMate(deviceAddr, 0, 0));
            foreach (DataType d in data)
            {
                // Clearing Changed first means any Changed flag that is true later was set by the
                // panel.
                d.Changed = false;      // as sent
            }
            devices[deviceAddr] = data;
            ComDeviceStatus status = new ComDeviceStatus(deviceAddr, 0x0850);
            status.SetDeviceName("LF-320");
            status.SetDeviceAlias("Line " + deviceAddr);
            panel.AddDevice(status, data);
        }

        private T data<T>(int deviceAddr, int channel, int index) where T : DataType
        {
            // Single throws on no match or several matches, so a wrong channel or index fails the
            // test at once.
            return devices[deviceAddr].OfType<T>().Single(d => d.Channel == channel && d.FunctionIndex == index);
        }

        private T field<T>(string name)
        {
            // The controls, menu and timer are fields declared on MasterPanel, so they are read
            // through that type.
            return (T)typeof(MasterPanel).GetField(name, All).GetValue(panel);
        }

        private static void pump(int milliseconds)
        {
            // Pumps in 10 ms steps, so pump(1300) gives about 130 rounds in which timers and
            // posted events run on this thread.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private DataGridView list()
        {
            return find<DataGridView>(panel);
        }

        private static T find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                // Depth-first: a control that is a T wins before its children are searched, and
                // its children before the next sibling.
                T found = c as T ?? find<T>(c);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private List<string> listedIds()
        {
            // Column 0 holds the id as a user sees it; a combined stack shows up as one row with
            // its own id.
            return list().Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value.ToString()).ToList();
        }

        /// <summary>
        /// The user picks the device in the panel's list.
        /// </summary>
        private void select(int deviceAddr)
        {
            DataGridView grid = list();
            // An address that is not listed gives -1, and the grid indexer then throws.
            int row = listedIds().IndexOf(deviceAddr.ToString());
            grid.CurrentCell = grid[0, row];
            pump(50);
        }

        /// <summary>
        /// Types a value into an edit box and presses Enter.
        /// </summary>
        private void edit(string box, string text)
        {
            TextBox textBox = field<TextBox>(box);
            textBox.Text = text;
            // Raises KeyPress with a carriage return, the character the Enter key produces.
            typeof(Control).GetMethod("OnKeyPress", All).Invoke(textBox, new object[] { new KeyPressEventArgs('\r') });
            pump(1300);         // the panel's timer serves the devices' data once a second
        }

        /// <summary>
        /// Picks an item of the Setup menu and answers its file dialog (Mono's) with path.
        /// </summary>
        private void setupMenu(string item, string path)
        {
            // The dialog runs its own modal loop inside the menu call, so only a timer ticking in
            // that loop can answer it; forms without an owner field yield null and are skipped.
            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 };
            answer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    FileDialog dialog = f.GetType().GetField("owner", All)?.GetValue(f) as FileDialog;
                    if (dialog != null)
                    {
                        // Stopped before answering, so a second tick cannot type into the dialog
                        // again while it closes.
                        answer.Stop();
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", All).GetValue(dialog)).Text = path;
                        ((Button)typeof(FileDialog).GetField("openSaveButton", All).GetValue(dialog)).PerformClick();
                        return;
                    }
                }
            };
            answer.Start();
            ContextMenuStrip menu = field<ContextMenuStrip>("cMenu");
            ToolStripItem clicked = menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item);
            // Returns only after the file dialog has closed, since the answer timer unblocks it.
            panel.cMenu_ItemClicked(menu, new ToolStripItemClickedEventArgs(clicked));
            // Also stops the timer when no dialog ever opened.
            answer.Stop();
            pump(1300);
        }

        [Fact]
        public void SteeringEditReachesTheDevicesFocusDelaysAndGains()
        {
            addDevice(5);
            Assert.Contains("5", listedIds());
            select(5);

            edit("tilt", "20");

            // The tilt edit lands in steering parameter 4 of beam 1.
            Assert.Equal(20.0, data<LineFocusParameters>(5, 1, 4).Value);
            Assert.True(data<LineFocusParameters>(5, 1, 4).Changed);
            // the tilt makes the delays grow along the line; the second beam is off (muted)
            Assert.True(data<FocusDelay>(5, 1, 16).Delay > data<FocusDelay>(5, 1, 2).Delay + 0.5);
            Assert.True(data<FocusDelay>(5, 1, 2).Delay > data<FocusDelay>(5, 1, 1).Delay);
            Assert.True(data<FocusDelay>(5, 1, 16).Changed);
            // -140 is the gain these checks expect for a muted beam.
            Assert.Equal(-140.0, data<FocusGainLine>(5, 2, 8).Gain);
            Assert.True(data<FocusGainLine>(5, 2, 8).Changed);
        }

        [Fact]
        public void UpsideDownStaysSetWhileTheBeamIsEdited()
        {
            addDevice(5);
            select(5);
            click("bupsidedown");
            // Upside down is bit 4 of parameter 5's flags.
            Assert.Equal(4, data<LineFocusParameters>(5, 1, 5).Flags & 4);

            edit("beam", "30");
            Assert.Equal(30.0, data<LineFocusParameters>(5, 1, 5).Value);
            // Editing the beam value must keep the flag bits of the same parameter.
            Assert.Equal(4, data<LineFocusParameters>(5, 1, 5).Flags & 4);

            click("bhwon");
            // bhwon adds bit 2, so masking with 6 gives 2 | 4 = 6 only if both are set.
            Assert.Equal(6, data<LineFocusParameters>(5, 1, 5).Flags & 6);
        }

        /// <summary>
        /// Clicks a check box of the panel, which toggles it and raises its Click.
        /// </summary>
        private void click(string box)
        {
            typeof(Control).GetMethod("OnClick", All).Invoke(field<CheckBox>(box), new object[] { EventArgs.Empty });
            pump(50);
        }

        [Fact]
        public void SavedConfigurationLoadsBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "focus_" + Guid.NewGuid().ToString("N") + ".ffc");
            addDevice(5);
            select(5);
            edit("tilt", "12");
            edit("gain", "-6");
            // The delay of speaker 16 after tilt 12 and gain -6 is kept as the expected value
            // after loading.
            double delay = data<FocusDelay>(5, 1, 16).Delay;
            setupMenu("Save Configuration", file);
            Assert.True(File.Exists(file));

            edit("tilt", "-7");
            edit("gain", "-20");
            // Proves the second edits changed the delays, so a matching value after loading can
            // only come from the file.
            Assert.NotEqual(delay, data<FocusDelay>(5, 1, 16).Delay);

            setupMenu("Load Configuration", file);
            File.Delete(file);

            Assert.Equal(12.0, data<LineFocusParameters>(5, 1, 4).Value);
            // The gain box writes steering parameter 7.
            Assert.Equal(-6.0, data<LineFocusParameters>(5, 1, 7).Value);
            Assert.Equal(delay, data<FocusDelay>(5, 1, 16).Delay, 6);
            // The same gain also reaches the line gain of speaker 8 on beam 1.
            Assert.Equal(-6.0, data<FocusGainLine>(5, 1, 8).Gain, 6);
        }

        [Fact]
        public void UnreadableConfigurationIsReportedAsAReadError()
        {
            string file = Path.Combine(Path.GetTempPath(), "focus_" + Guid.NewGuid().ToString("N") + ".ffc");
            File.WriteAllText(file, "not a configuration");
            addDevice(5);
            select(5);
            string shown = null;
            // Looks the box up by its type name, records its title and closes it so the load call
            // can return.
            System.Windows.Forms.Timer close = new System.Windows.Forms.Timer { Interval = 100 };
            close.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box != null)
                {
                    shown = box.Text;
                    box.Close();
                }
            };
            close.Start();

            setupMenu("Load Configuration", file);
            close.Stop();
            File.Delete(file);

            // The panel titles its failure box this way for a file it cannot parse.
            Assert.Equal("Read Error!", shown);
        }

        [Fact]
        public void CombinedStackShowsAndReleaseRemovesIt()
        {
            addDevice(5);
            addDevice(6);
            List<CombinedSpeaker> stack = new List<CombinedSpeaker> { new CombinedSpeaker(5, 1), new CombinedSpeaker(6, 1) };

            // The stack of devices 5 and 6 is listed under one combined id, device 6 drops from
            // the list, and 5's StackMate points at 6.
            panel.CreateFocusStack(stack, CreateFocusStackTrigger.User);
            pump(50);
            Assert.Contains("1005", listedIds());
            Assert.DoesNotContain("6", listedIds());
            Assert.Equal(6, devices[5].OfType<StackMate>().Single().MateAddr);

            // Releasing brings back both single rows and sets the mate address back to 0.
            panel.ReleaseStackOrArray(stack);
            pump(50);
            Assert.DoesNotContain("1005", listedIds());
            Assert.Contains("5", listedIds());
            Assert.Contains("6", listedIds());
            Assert.Equal(0, devices[5].OfType<StackMate>().Single().MateAddr);
        }
    }
}
