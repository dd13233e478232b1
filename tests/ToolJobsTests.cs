using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Calderix;
using Calderix.AmplifierSetup;
using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.Firmware;
using Calderix.GUI;
using CalveZa.AdvancedSettings;
using CalveZa.Stubs;
using Xunit;
using static CalveZa.Tests.TestUi;

namespace CalveZa.Tests
{
    /// <summary>
    /// The device tools (advanced settings, amplifier setup, firmware update, speaker preset
    /// upload) against the amplifier stand-in, reached through a UDP node on 127.0.0.1.
    /// </summary>
    public class ToolJobsTests : IDisposable
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly Dict dict = new Dict("ENU");
        /// <summary>
        /// One device with id 3 and type 0x0300; these match scan's Query(3, 3), the device0300.xml
        /// description and the FwDb key 0x0300 used below.
        /// </summary>
        private readonly AmplifierStandIn standIn = new AmplifierStandIn(0, new[] { new StandInDevice(3, 0x0300) }, false);
        /// <summary>
        /// A directory of its own per instance keeps the config and the package files of each test
        /// apart; Dispose deletes it recursively.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "tooljobs_" + Guid.NewGuid().ToString("N"));
        private readonly CalderixCom com = new CalderixCom("CalveZaTests", true);
        private CalderixDevice amp;

        public ToolJobsTests()
        {
            Directory.CreateDirectory(dir);
            string config = Path.Combine(dir, "calteza_config.xml");
            File.WriteAllText(config,
                "<calteza_config discover=\"false\" discover_address=\"127.0.0.1\">" +
                "<node plugin=\"UDP\" active=\"true\" description=\"Stand-in\">" +
                "<remote_host>127.0.0.1</remote_host><remote_port>" + standIn.Port + "</remote_port>" +
                "</node></calteza_config>");
            // The config file name is set before Open is called.
            com.ConfigFileName = config;
            com.Open();
        }

        public void Dispose()
        {
            // amp is only set by tests that called amplifier(); the device is removed before the
            // com under it is closed.
            if (amp != null)
            {
                amp.PrepareToRemove();
            }
            com.Close();
            standIn.Dispose();
            Directory.Delete(dir, true);
        }

        private ComDeviceStatus scan()
        {
            // The handler stays subscribed after the scan; found keeps the first status reported
            // after subscribing.
            ComDeviceStatus found = null;
            com.NewDevice += (s, e) => found = e.DeviceStatus;
            com.Query(3, 3);
            // waitFor returns after 10 s even without a device; the assert after it turns that
            // into the failure.
            waitFor(() => found != null);
            Assert.NotNull(found);
            return found;
        }

        private CalderixDevice amplifier()
        {
            Stream xml = typeof(MainWindow).Assembly.GetManifestResourceStream("CalveZa.devices.device0300.xml");
            amp = new CalderixDevice(new XmlTextReader(xml), com, scan(), 0, 0, true, dict);
            // Waits until no data item still has Readback set. If that takes longer than 10 s,
            // waitFor gives up and the device is returned as it is.
            waitFor(() => amp.Data.All(d => !d.Readback));
            return amp;
        }

        /// <summary>
        /// Advanced settings, password lock: lock and unlock reach the device, and the status read
        /// after each shows the new state in the grid's text.
        /// </summary>
        [Fact]
        public void PasswordLockAndUnlockAreReadBackFromTheDevice()
        {
            CalderixDevice device = amplifier();
            Type dataType = typeof(AdvancedSettingsDialog).Assembly.GetType("CalveZa.AdvancedSettings.AdvancedSettingsData");
            // The data class is not public, so it is created through reflection. It gets device id
            // 3, the model text and only the lock control and status items of the device.
            object data = Activator.CreateInstance(dataType, All, null,
                new object[] { 3, "D-2.750", "", device.Data.Where(d => d is PasswordLockControl || d is PasswordLockStatus).ToList() }, null);
            Func<string> lockString = () => (string)dataType.GetMethod("GetLockString").Invoke(data, null);
            Assert.Equal("Unlocked", lockString());

            dataType.GetMethod("SetPasswordLock").Invoke(data, new object[] { "secret", false });
            // Setting the lock does not change the text by itself; the status read that follows it
            // does, once the device answers.
            dataType.GetMethod("ReadPasswordLockStatus").Invoke(data, null);
            waitFor(() => lockString() == "Locked");
            Assert.Equal("Locked", lockString());

            dataType.GetMethod("DeletePasswordLock").Invoke(data, new object[] { "secret" });
            dataType.GetMethod("ReadPasswordLockStatus").Invoke(data, null);
            waitFor(() => lockString() == "Unlocked");
            Assert.Equal("Unlocked", lockString());
        }

        /// <summary>
        /// Amplifier setup, "Edit amplifier" on the row selected when the list opens: the edited
        /// preset is stored on the device and listed when the setup is opened again.
        /// </summary>
        [Fact]
        public void EditedAmplifierPresetIsListedAfterReopening()
        {
            // The device is scanned for before the setup form is created with id 3.
            scan();
            FieldInfo gridField = typeof(AmplifierSetupForm).GetField("grid", All);
            FieldInfo editField = typeof(AmplifierSetupForm).GetField("editAmplifierToolStripMenuItem", All);
            bool edited = false;
            // The setup is opened again once the device has answered the save, as a user would.
            HashSet<int> replies = new HashSet<int>();
            // Replies are collected by SendId so the dialog's timer can tell when the save was
            // answered. The lock guards the set between this handler and the timer tick.
            com.DataReceived += (s, e) => { lock (replies) replies.Add(e.Data.SendId); };
            // The form's grid is taken as loaded once it is visible with 100 rows; only then is
            // the edit started, and later ticks wait for the save's reply.
            showDialog(new AmplifierSetupForm(com, 3, true), f =>
            {
                DataGridView grid = (DataGridView)gridField.GetValue(f);
                if (edited)
                {
                    lock (replies)
                        if (replies.Contains(field<int>(f, "sendIdSaveAmp")))
                            f.Close();
                }
                else if (grid != null && grid.Visible && grid.Rows.Count == 100)
                {
                    // Set before PerformClick, which blocks while EditAmp is modal. The outer
                    // timer keeps ticking during that time, and this flag keeps it from opening a
                    // second edit.
                    edited = true;
                    // The edit dialog is modal; a timer of its own fills it in.
                    System.Windows.Forms.Timer editTimer = new System.Windows.Forms.Timer { Interval = 50 };
                    editTimer.Tick += (s, e) =>
                    {
                        EditAmp edit = Application.OpenForms.OfType<EditAmp>().FirstOrDefault();
                        if (edit != null)
                        {
                            // Stopped first so the fields are filled in and OK is clicked only
                            // once.
                            editTimer.Stop();
                            edit.Controls.Find("textBoxName", true)[0].Text = "Rack B";
                            ((NumericUpDown)edit.Controls.Find("numericPwrPeak", true)[0]).Value = 1800;
                            ((NumericUpDown)edit.Controls.Find("numericGain", true)[0]).Value = 31;
                            ((Button)edit.Controls.Find("buttonOk", true)[0]).PerformClick();
                        }
                    };
                    editTimer.Start();
                    ((ToolStripMenuItem)editField.GetValue(f)).PerformClick();
                    // PerformClick returns only after EditAmp has closed, so the edit timer is no
                    // longer needed here.
                    editTimer.Dispose();
                }
            });

            DataGridView reread = null;
            showDialog(new AmplifierSetupForm(com, 3, true), f =>
            {
                reread = (DataGridView)gridField.GetValue(f);
                if (reread != null && reread.Visible && reread.Rows.Count == 100)
                    f.Close();
            });
            // Row 0 reads back the edited values with their units appended: 1800 as "1800W", 31 as
            // "31dB".
            Assert.Equal(new[] { "1", "Rack B", "1800W", "31dB" }, reread.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value.ToString()));
        }

        /// <summary>
        /// A firmware package record: write and verify command, length, address, 128 data bytes.
        /// </summary>
        private static byte[] record(int write, int verify, int addr, byte[] data)
        {
            // 5 bytes of commands, length and address, then 128 data bytes: 133 in all.
            byte[] r = new byte[133];
            r[0] = (byte)write;
            r[1] = (byte)verify;
            r[2] = 128;
            // The address is stored high byte first: 0x1001 gives 0x10, 0x01.
            r[3] = (byte)(addr >> 8);
            r[4] = (byte)addr;
            Array.Copy(data, 0, r, 5, 128);
            return r;
        }

        /// <summary>
        /// Writes a .fwpak as FwpakFile reads it: header record 0 with device id, version and name,
        /// its last two bytes the checksum (sum mod 65537) over everything else.
        /// </summary>
        private string writeFwpak(string name, int minor, int blocks)
        {
            byte[] header = new byte[128];
            // The device class byte, with version 2.minor in bytes 2 and 3; minor 11 reads back as
            // "2.11.0" in the test below. The name starts at byte 8.
            header[0] = 0x03;
            header[2] = 2;
            header[3] = (byte)minor;
            Encoding.ASCII.GetBytes("D-2.750").CopyTo(header, 8);
            List<byte[]> records = new List<byte[]>();
            for (int i = 0; i < blocks; i++)
            {
                // Block i goes to address 0x1000 + i. Its bytes are (i*31 + j*7) truncated to a
                // byte, so no two blocks are alike.
                records.Add(record(0x10, 0x11, 0x1000 + i, Enumerable.Range(0, 128).Select(j => (byte)(i * 31 + j * 7)).ToArray()));
            }
            // Record 0 carries the header with zero commands and address.
            byte[] first = record(0, 0, 0, header);
            // The sum covers record 0's first 131 bytes, leaving out the two checksum bytes, plus
            // each data record's byte sum. The total is taken mod 65537 and stored high byte first
            // in bytes 131 and 132.
            uint sum = (uint)first.Take(131).Sum(b => b);
            foreach (byte[] r in records)
            {
                sum += (ushort)r.Sum(b => b);
            }
            sum %= 65537;
            first[131] = (byte)(sum >> 8);
            first[132] = (byte)sum;
            string file = Path.Combine(dir, name);
            // The file is record 0 followed by the data records, end to end.
            File.WriteAllBytes(file, new[] { first }.Concat(records).SelectMany(r => r).ToArray());
            return file;
        }

        /// <summary>
        /// Firmware update: the store offers the newest checked package of the device class, and
        /// flashing it writes and verifies every block on the device to 100 %.
        /// </summary>
        [Fact]
        public void NewestStoredFirmwareIsFlashedAndVerified()
        {
            // Two packages of the same class with minors 10 and 11 and different block counts. The
            // store keyed by 0x0300 must report the newer one.
            writeFwpak("old.fwpak", 10, 2);
            writeFwpak("new.fwpak", 11, 6);
            FwDb db = new FwDb(new[] { dir });
            FwpakInfo info = db.Db[0x0300];
            Assert.Equal("2.11.0", info.Version.ToString());
            FwpakFile file = new FwpakFile(info.File);
            // Check accepts the checksum written by writeFwpak.
            Assert.True(file.Check());
            scan();

            FwpakProcess process = new FwpakProcess(com, 3, file.Data, false);
            bool ready = false;
            FailEventArgs fail = null;
            double progress = 0;
            process.Progress += (s, e) => progress = e.Value;
            process.Ready += (s, e) => ready = true;
            process.Fail += (s, e) => fail = e;
            Assert.True(process.Start());
            // Waits up to 20 s for either outcome. The last progress reported must then be exactly
            // 100.
            waitFor(() => ready || fail != null, 20000);

            Assert.Null(fail);
            Assert.True(ready);
            Assert.Equal(100.0, progress);
        }

        /// <summary>
        /// Speaker preset upload from a .fspak package: the speaker lands in the chosen preset of
        /// the device and its name is read back.
        /// </summary>
        [Fact]
        public void SpeakerPackageIsUploadedIntoThePreset()
        {
            // 300 bytes: the magic text at 0, a 16-byte MD5 at 28, and the 256-byte speaker block
            // at 44 (44 to 299).
            byte[] package = new byte[300];
            Encoding.ASCII.GetBytes("CalderixSpeakerPackage").CopyTo(package, 0);
            byte[] speakerBlock = new byte[256];
            speakerBlock[1] = 0x03;
            speakerBlock[3] = 1;
            speakerBlock[5] = 0x42;
            speakerBlock[6] = 1;
            // The name is padded with spaces to 18 characters; the preset name read back is "Test
            // Sub 18" without them.
            Encoding.ASCII.GetBytes("Test Sub 18       ").CopyTo(speakerBlock, 22);
            speakerBlock.CopyTo(package, 44);
            // The hash is computed over the whole package while bytes 28 to 43 are still zero, and
            // is then written into them.
            MD5.Create().ComputeHash(package).CopyTo(package, 28);
            string file = Path.Combine(dir, "sub.fspak");
            File.WriteAllBytes(file, package);

            CalderixDevice device = amplifier();
            // SpeakerPackage is not public and is built from the file through reflection; its
            // GetArray feeds CalderixSpeakerData.
            object pkg = Activator.CreateInstance(typeof(MainWindow).Assembly.GetType("Calderix.SpeakerPackage"), All, null, new object[] { file }, null);
            SpeakerDatabase.CalderixSpeakerData speaker = new SpeakerDatabase.CalderixSpeakerData((byte[])pkg.GetType().GetMethod("GetArray", Type.EmptyTypes).Invoke(pkg, null));
            // The speaker array is made for preset 3 and written to preset 3; the check below
            // reads preset 3's name.
            device.WriteSpeakerPreset(speaker.GetArray(3), 3);

            SpeakerPresetName preset = device.Data.OfType<SpeakerPresetName>().Single(p => p.Nr == 3);
            waitFor(() => preset.Name == "Test Sub 18");
            Assert.Equal("Test Sub 18", preset.Name);
        }
    }
}
