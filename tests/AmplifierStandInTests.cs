/*
 * Tests drive the program's own communication, scan dialog, device model and amplifier setup form
 * against an AmplifierStandIn that answers on a free loopback port. xUnit builds a new instance of
 * the class for each test, so every test gets its own AmplifierStandIn, a temp node configuration
 * pointing at that port, and a CalderixCom opened on it; Dispose tears all three down. The private
 * scan helper registers a device address with the communication through a query, and amplifier
 * builds a CalderixDevice from the embedded amplifier XML on top of the returned status. The
 * EEPROM test goes through raw Send calls and DataReceived instead of either helper.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Calderix.AmplifierSetup;
using Calderix.Communication;
using Calderix.Communication.Commands;
using Calderix.Communication.Types;
using Calderix.GUI;
using CalveZa.Stubs;
using Xunit;
using static CalveZa.Tests.TestUi;

namespace CalveZa.Tests
{
    /// <summary>
    /// The program's own code against the amplifier stand-in of stubs/Amplifier, started here on a
    /// free port of 127.0.0.1 and reached through a UDP node of the node configuration.
    /// </summary>
    public class AmplifierStandInTests : IDisposable
    {
        /// <summary>
        /// The same ENU dictionary is handed to every CalderixDevice built by amplifier and to the
        /// DeviceScan dialog.
        /// </summary>
        private readonly Dict dict = new Dict("ENU");
        /// <summary>
        /// Port 0 lets the system pick a free port, which the constructor reads back through
        /// standIn.Port. The three devices are given as address and class-with-hardware pairs:
        /// 3/0x0300, 7/0x0501 and 9/0x0A00. The scan test expects exactly these, and the other
        /// tests use addresses 3 and 9.
        /// </summary>
        private readonly AmplifierStandIn standIn = new AmplifierStandIn(0, new[]
        {
            new StandInDevice(3, 0x0300), new StandInDevice(7, 0x0501), new StandInDevice(9, 0x0A00)
        }, false);
        /// <summary>
        /// A GUID in "N" format makes the name unique per test instance, so instances running at
        /// once never share a configuration file.
        /// </summary>
        private readonly string config = Path.Combine(Path.GetTempPath(), "calteza_" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly CalderixCom com = new CalderixCom("CalveZaTests", true);

        public AmplifierStandInTests()
        {
            // The file must be written before Open reads it. Turning discovery off leaves this
            // single UDP node, aimed at the port the AmplifierStandIn actually bound.
            File.WriteAllText(config,
                "<calteza_config discover=\"false\" discover_address=\"127.0.0.1\">" +
                "<node plugin=\"UDP\" active=\"true\" description=\"Stand-in\">" +
                "<remote_host>127.0.0.1</remote_host><remote_port>" + standIn.Port + "</remote_port>" +
                "</node></calteza_config>");
            com.ConfigFileName = config;
            com.Open();
        }

        public void Dispose()
        {
            // Teardown runs in reverse order of setup: the communication is closed, then the
            // AmplifierStandIn it talks to is stopped, and last the configuration file it was
            // opened from is deleted.
            com.Close();
            standIn.Dispose();
            File.Delete(config);
        }

        /// <summary>
        /// Queries the single address from deviceAddr to deviceAddr and returns the status the
        /// communication reports for it. If no NewDevice event arrives, the test fails on the
        /// NotNull assertion.
        /// </summary>
        private ComDeviceStatus scan(int deviceAddr)
        {
            ComDeviceStatus found = null;
            // The handler stays attached after the method returns. A second scan on the same
            // instance would add a second handler beside it.
            com.NewDevice += (s, e) => found = e.DeviceStatus;
            com.Query(deviceAddr, deviceAddr);
            waitFor(() => found != null);
            Assert.NotNull(found);
            return found;
        }

        private CalderixDevice amplifier(ComDeviceStatus status)
        {
            // The device is always built from the embedded device0300.xml resource, whatever class
            // the status carries. It therefore matches only the device at address 3, whose class
            // is 0x0300.
            Stream xml = typeof(MainWindow).Assembly.GetManifestResourceStream("CalveZa.devices.device0300.xml");
            return new CalderixDevice(new XmlTextReader(xml), com, status, 0, 0, true, dict);
        }

        /// <summary>
        /// Device > Scan: the scan dialog lists exactly the stand-in's devices, and OK hands them
        /// on with their classes and firmware.
        /// </summary>
        [Fact]
        public void ScanFindsExactlyTheStandInsDevices()
        {
            DeviceScan dialog = new DeviceScan(com, dict, false);
            dialog.FromDeviceAddr = 1;
            dialog.ToDeviceAddr = 12;
            ConcurrentBag<ComDeviceStatus> added = new ConcurrentBag<ComDeviceStatus>();
            dialog.NewDevice += (s, e) => added.Add(e.DeviceStatus);
            DateTime idleSince = DateTime.MaxValue;

            // The dialog is closed with OK only after the query count has stayed at zero for more
            // than 300 ms. Any tick that sees a pending query resets the idle start. For example,
            // if the count reaches zero at t=0, the next tick records t=0, and the first tick
            // after t=300 ms closes the dialog, so late answers still have time to arrive.
            showDialog(dialog, form =>
            {
                if (com.GetQueryCount() > 0)
                    idleSince = DateTime.MaxValue;
                else if (idleSince == DateTime.MaxValue)
                    idleSince = DateTime.Now;
                else if (DateTime.Now - idleSince > TimeSpan.FromMilliseconds(300))
                    form.DialogResult = DialogResult.OK;
            });

            // Devices can be added in any order from the communication's threads, so addresses and
            // classes are sorted before comparing.
            Assert.Equal(new[] { 3, 7, 9 }, added.Select(d => d.DeviceAddr).OrderBy(a => a));
            Assert.Equal(new[] { 0x0300, 0x0501, 0x0A00 }, added.OrderBy(d => d.DeviceAddr).Select(d => d.DeviceClassWithHw));
            Assert.All(added, d => Assert.Equal("2.10.3", d.VersionString));
        }

        /// <summary>
        /// A volume set on the device view is sent; a device view built afresh reads it back from
        /// the device.
        /// </summary>
        [Fact]
        public void VolumeSetFromTheProgramIsReadBackFromTheDevice()
        {
            ComDeviceStatus status = scan(3);
            CalderixDevice amp = amplifier(status);
            // The channel is picked by DspAddrMsb == 1, so the write and the later read-back go to
            // the same DSP address.
            Volume volume = amp.Data.OfType<Volume>().First(v => v.DspAddrMsb == 1);
            // Readback stays set until the initial value has been read from the device. Without
            // this wait, the Gain check could see a value that was never read.
            waitFor(() => !volume.Readback);
            Assert.Equal(0.0, volume.Gain);

            volume.Gain = -12.5;
            // Waiting for Changed to clear and for address 3's FIFO to accept commands makes sure
            // the new gain has left the queue before PrepareToRemove discards the device.
            waitFor(() => !volume.Changed && com.IsDeviceFifoReadyForNewCommands(3));
            amp.PrepareToRemove();

            // A fresh device from the same status starts with nothing cached, so a gain of -12.5
            // can only come from the device's answer.
            CalderixDevice reread = amplifier(status);
            Volume readVolume = reread.Data.OfType<Volume>().First(v => v.DspAddrMsb == 1);
            waitFor(() => !readVolume.Readback);
            reread.PrepareToRemove();

            Assert.False(readVolume.Readback);
            Assert.Equal(-12.5, readVolume.Gain);
            Assert.True(readVolume.On);
        }

        /// <summary>
        /// The EEPROM commands of the remote setup: bytes written to the chip come back on read.
        /// </summary>
        [Fact]
        public void EEPromWriteThenReadReturnsTheBytes()
        {
            // The image holds 128 bytes, each (i * 7 + 1) truncated to a byte: 1, 8, 15, … up to i
            // = 36 → 253, and then i = 37 → 260 wraps to 4.
            byte[] image = Enumerable.Range(0, 128).Select(i => (byte)(i * 7 + 1)).ToArray();
            ConcurrentDictionary<int, byte[]> answers = new ConcurrentDictionary<int, byte[]>();
            // Answers are keyed by SendId, so each of the three commands' replies can be told
            // apart. The handler runs on the communication's threads, hence the concurrent
            // dictionary.
            com.DataReceived += (s, e) => answers[e.Data.SendId] = e.Data.Data;

            int select = com.Send(new SetEEProm(9, CommandId.EEPromChip, 3, 0));
            int write = com.Send(new WriteEEProm(9, 0x0240, image, 3, 0));
            int read = com.Send(new ReadEEProm(9, 0x0240, 128, 3, 0));
            // Only the read's reply is waited for. The assertion after it then requires that the
            // select and write replies were recorded as well.
            waitFor(() => answers.ContainsKey(read));

            Assert.True(answers.ContainsKey(select) && answers.ContainsKey(write));
            Assert.Equal(image, answers[read]);
        }

        /// <summary>
        /// Amplifier setup: the form reads all 100 amplifier presets and lists them, with the one
        /// stored on the device before.
        /// </summary>
        [Fact]
        public void AmplifierPresetListReadsAll100Presets()
        {
            scan(3);
            AmplifierPreset stored = new AmplifierPreset(3, 42, "Rack amp", 32.0, 1200);
            // The preset is stored at index 42 with 32.0 and 1200. The grid assertion expects
            // these as "32dB" and "1200W".
            stored.Readback = false;
            com.Send(stored, 3, 0);
            // Calling scan(3) before this makes address 3 known to the communication that the form
            // queries.
            AmplifierSetupForm form = new AmplifierSetupForm(com, 3, true);
            DataGridView grid = null;

            showDialog(form, f =>
            {
                // The grid is a private field, read by reflection on each callback. The form
                // closes once the grid is visible and holds all 100 rows.
                grid = (DataGridView)typeof(AmplifierSetupForm).GetField("grid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
                if (grid != null && grid.Visible && grid.Rows.Count == 100)
                    f.Close();
            });

            Assert.Equal(100, grid.Rows.Count);
            // Row 41 is the 42nd row, which holds preset 42. Integer cells are compared as they
            // are, and all other cells by their ToString text.
            Assert.Equal(new object[] { 42, "Rack amp", "1200W", "32dB" }, grid.Rows[41].Cells.Cast<DataGridViewCell>().Select(c => c.Value is int ? c.Value : c.Value.ToString()));
        }
    }
}
