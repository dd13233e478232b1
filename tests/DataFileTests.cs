/*
 * Tests check that the data shipped with the application loads: embedded device and group XML, the
 * speaker database and line data beside the executable, and form resources and icons. Classes that
 * are only reached by name are found with reflection on the application's assembly. Device XML is
 * read the same way the device helper builds devices, through an unopened CalderixCom and offline
 * device statuses, so no network is involved.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Calderix;
using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.GUI;
using Xunit;

namespace CalveZa.Tests
{
    public class DataFileTests
    {
        private static readonly Assembly app = typeof(MainWindow).Assembly;
        private static readonly Dict dict = new Dict("ENU");
        /// <summary>
        /// CodeBase gives the location the assembly was loaded from, and appFolder is its
        /// directory, where the Speaker and Linedata folders are read from.
        /// </summary>
        private static readonly string appFolder = Path.GetDirectoryName(new Uri(app.CodeBase).LocalPath);

        private static Stream data(string fileName)
        {
            // Invokes the static Data method of DeviceXmlResources with the file name and returns
            // the stream it gives.
            return (Stream)app.GetType("CalveZa.DeviceXmlResources").GetMethod("Data").Invoke(null, new object[] { fileName });
        }

        private static object deviceInfo(string method, int deviceClass)
        {
            Type t = app.GetType("CalveZa.CalderixDeviceInformation");
            // Calls the named method on the Instance singleton with the device class as its only
            // argument.
            object info = t.GetProperty("Instance").GetValue(null);
            return t.GetMethod(method).Invoke(info, new object[] { deviceClass });
        }

        private static CalderixDevice device(CalderixCom com, int addr, int deviceClass)
        {
            // as MainWindow.addDevice builds a device of that class
            ComDeviceStatus status = com.AddOfflineDevice(addr, deviceClass);
            // The resource name is the class as four uppercase hex digits: 0x0300 gives
            // device0300.xml, 0x0A00 gives device0A00.xml and 0x0000 gives device0000.xml.
            XmlTextReader xml = new XmlTextReader(data(string.Format("device{0:X4}.xml", deviceClass)));
            // Read moves the reader onto the first node before the constructor sees it.
            xml.Read();
            return new CalderixDevice(xml, com, status, 0, 0, false, dict);
        }

        /// <summary>
        /// Every device XML builds its device: the amplifier with the windows and data the device,
        /// channel, inputs and speaker views read, the line-focus device with its focus values, the
        /// remote with its switches and the fallback with its window.
        /// </summary>
        [Fact]
        public void DeviceXmlsBuildTheirDevices()
        {
            Assert.Equal("D-2.750", deviceInfo("GetDeviceName", 0x0300));
            Assert.True((bool)deviceInfo("HasAmplifierSetup", 0x0300));
            Assert.True((bool)deviceInfo("HasAmplifierMeasurement", 0x0300));

            // Never opened: the devices only need statuses registered by AddOfflineDevice.
            CalderixCom com = new CalderixCom("CalveZa", false);
            CalderixDevice amp = device(com, 1, 0x0300);
            // Widget names are compared in order, so their order in the XML matters as well as
            // their names.
            Assert.Equal(new[] { "Status", "Controls", "Routing", "Xover", "Equalizer", "Dynamic", "Delay", "Generator", "Inputs" },
                amp.Widgets.Select(w => w.Name));
            Assert.NotNull(amp.Signals);
            Assert.NotNull(amp.LinkGroup);
            Assert.Equal(2, amp.Data.OfType<CurrentSpeakerPresetName>().Count());
            Assert.Equal(10, amp.SpeakerPresetCount);
            Assert.Equal(4, amp.Data.OfType<Volume>().Count());
            Assert.Equal(4, amp.Data.OfType<ChannelName>().Count());
            Assert.Equal(12, amp.Data.OfType<Filter>().Count());
            Assert.Equal(4, amp.Data.OfType<Routing>().Count());
            Assert.Equal(4, amp.Data.OfType<Xover>().Count());
            Assert.Equal(2, amp.Data.OfType<Gate>().Count());
            Assert.Equal(2, amp.Data.OfType<Generator>().Count());
            Assert.Equal(10, amp.Data.OfType<AmplifierPreset>().Count());
            Assert.Equal(100, amp.Data.OfType<PresetName>().Count());
            Assert.NotNull(amp.CurrentPresetName);
            Assert.Single(amp.Data.OfType<Standby>());

            CalderixDevice line = device(com, 2, 0x0500);
            Assert.True(line.IsLineFocusDevice);
            Assert.Equal(16, line.Data.OfType<FocusDelay>().Count());
            Assert.Equal(16, line.Data.OfType<LineFocusParameters>().Count());
            Assert.Single(line.Data.OfType<StackMate>());

            CalderixDevice remote = device(com, 3, 0x0A00);
            Assert.True(remote.RemoteConfig);
            Assert.Equal(4, remote.RemoteSwitchList.Count);

            // Class 0x0000 loads device0000.xml, which the test expects to build a single widget.
            CalderixDevice unknown = device(com, 4, 0x0000);
            Assert.Single(unknown.Widgets);
        }

        /// <summary>
        /// The views' panels (ChannelView, InputsView, Speakers, GroupGenerator) each build from
        /// their group XML.
        /// </summary>
        [Fact]
        public void GroupXmlsBuildTheirGroups()
        {
            foreach (string name in new[] { "delayGroupCS.xml", "delayGroupInputsCS.xml", "dynamicGroupCS.xml", "xoverGroupCS.xml",
                "graphGroupCS.xml", "equalizerGroupCS.xml", "generatorGroupCS.xml" })
            {
                Type t = app.GetType("Calderix.GUI.GroupFromXml");
                // Each group is built from its reader, a new GfxLoader and the shared dictionary.
                // A non-null Widget shows the XML was turned into a panel.
                object group = Activator.CreateInstance(t, new XmlTextReader(data(name)), new GfxLoader(), dict);
                Assert.NotNull(t.GetProperty("Widget").GetValue(group));
            }
        }

        /// <summary>
        /// The speaker database shipped beside the exe (the one copySpeakerDatabase copies) loads
        /// and keeps the amplifier's class as its current hardware version.
        /// </summary>
        [Fact]
        public void ShippedSpeakerDatabaseLoads()
        {
            SpeakerDatabase db = new SpeakerDatabase(Path.Combine(appFolder, "Speaker", "speaker.dat"));
            // The expected counts, hardware version, speaker name and single company describe the
            // speaker.dat file in the Speaker folder beside the executable.
            Assert.Equal(4, db.GetSpeakerCount());
            Assert.Equal(0x0300, db.GetCurrentHwVersion(0x0300));
            Assert.Equal("CX-12", db.GetSpeaker(0x0300, 1, 2).Name);
            Assert.Equal("Calderix", db.GetCompanyList().Single().ToString());
        }

        /// <summary>
        /// The line data of the focus device (Linedata/&lt;device name&gt;.fln beside the exe) loads into
        /// the focus view's line data set.
        /// </summary>
        [Fact]
        public void LineDataOfTheFocusDeviceLoads()
        {
            Calderix.LineDataManager.LineDataSet line = new Calderix.LineDataManager.LineDataSet();
            new Calderix.LineDataManager.ReadLine().ReadLineDataSet(Path.Combine(appFolder, "Linedata", "XT-33.fln"), line);
            Assert.Equal(8, line.spkcount);
            // The precision 3 compares both values rounded to three decimal places.
            Assert.Equal(0.785, line.spkarray[8].spkposrel, 3);
        }

        /// <summary>
        /// The form resources and icons load under Mono the way the designer code and
        /// formLoadIcon read them.
        /// </summary>
        [Fact]
        public void FormResourcesLoad()
        {
            ImageList icons = new ImageList();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainWindow));
            // "icons.ImageStream" and "$this.Icon" are the resource keys that designer code uses
            // for an image list and a form icon.
            icons.ImageStream = (ImageListStreamer)resources.GetObject("icons.ImageStream");
            Assert.Equal(7, icons.Images.Count);
            Assert.IsType<Icon>(resources.GetObject("$this.Icon"));
            Assert.IsType<Icon>(new ComponentResourceManager(typeof(Calderix.FwUpdate.FwUpdateForm)).GetObject("$this.Icon"));
            Assert.IsType<Icon>(new ComponentResourceManager(app.GetType("Calderix.Communication.CalteZaConfiguration")).GetObject("$this.Icon"));
            Assert.IsType<Bitmap>(new ResourceManager("CalveZa.Properties.Resources", app).GetObject("distance"));
            foreach (string name in new[] { "devices", "speaker", "groups", "focus", "channels", "device_list", "inputs" })
            {
                // Each icon is embedded under CalveZa.Resources.<name>.ico, and a missing one
                // gives a null stream, so the Icon constructor fails.
                Assert.NotNull(new Icon(app.GetManifestResourceStream("CalveZa.Resources." + name + ".ico")));
            }
        }
    }
}
