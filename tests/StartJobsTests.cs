using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Calderix;
using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.GUI;
using Xunit;

namespace CalveZa.Tests
{
    /// <summary>
    /// The start as a user runs it: CalveZa.exe with its arguments through Program.Main, the main
    /// window built by its own constructor with its views, menus and fas.ini; remote copy through
    /// the main window's handlers. fas.ini, the node configuration and the stores live in a folder
    /// of the test (XDG_CONFIG_HOME, XDG_DATA_HOME).
    /// </summary>
    public class StartJobsTests : IDisposable
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly Dict dict = new Dict("ENU");
        private readonly string dir = Path.Combine(Path.GetTempPath(), "calveza_start_" + Guid.NewGuid().ToString("N"));
        private readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public StartJobsTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(dir, "data"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldData);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private string iniFile
        {
            get { return Path.Combine(dir, "config", "Calderix Audio AG", "CalveZa", "fas.ini"); }
        }

        private static T get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, All).GetValue(o);
        }

        /// <summary>
        /// Runs CalveZa.exe with args as Program.Main runs it, in an application domain of its own
        /// (there CalveZa.exe is the entry assembly whose folder and icons the main window uses).
        /// User plays the user from a thread of that domain and returns what it saw.
        /// </summary>
        private string run(string user, params string[] args)
        {
            // not shadow copied like the test's domain: the program finds Speaker/ beside it
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ShadowCopyFiles = "false";
            AppDomain domain = AppDomain.CreateDomain("CalveZa " + user, null, setup);
            domain.SetData("user", user);
            domain.SetData("language", dict.Get(111));
            domain.DoCallBack(User.Start);
            Exception failure = null;
            Thread program = new Thread(() =>
            {
                try { domain.ExecuteAssembly(new Uri(typeof(MainWindow).Assembly.CodeBase).LocalPath, args); }
                catch (Exception e) { failure = e; }
            });
            program.SetApartmentState(ApartmentState.STA);
            program.IsBackground = true;
            program.Start();
            Assert.True(program.Join(60000), "CalveZa did not end: " + domain.GetData("result"));
            Assert.Null(failure);
            return (string)domain.GetData("result");
        }

        /// <summary>
        /// The user inside the program's domain: waits for the program's forms and acts on them on
        /// the program's UI thread.
        /// </summary>
        private static class User
        {
            public static void Start()
            {
                Thread t = new Thread(play);
                t.IsBackground = true;
                t.Start();
            }

            private static Form wait(Func<Form, bool> which)
            {
                DateTime end = DateTime.Now.AddSeconds(20);
                while (DateTime.Now < end)
                {
                    try
                    {
                        Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && which(x));
                        if (f != null)
                            return f;
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    Thread.Sleep(50);
                }
                throw new TimeoutException("no form");
            }

            private static void on(Form f, Action act)
            {
                f.Invoke(new MethodInvoker(act));
            }

            private static ToolStripMenuItem menuItem(Form main, Func<ToolStripMenuItem, bool> which)
            {
                return main.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                    .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(which);
            }

            /// <summary>
            /// The texts of the items, without the ones a maximised view merges into the menu.
            /// </summary>
            private static string texts(ToolStripItemCollection items)
            {
                return string.Join(",", items.Cast<ToolStripItem>().Where(i => !string.IsNullOrEmpty(i.Text)).Select(i => i.Text));
            }

            private static void play()
            {
                try
                {
                    act();
                }
                catch (Exception e)
                {
                    // what was open then, for the test's message; the forms are closed so the
                    // program ends
                    List<Form> open = Application.OpenForms.Cast<Form>().ToList();
                    AppDomain.CurrentDomain.SetData("result", (e.InnerException ?? e).ToString() + ": " + string.Join(", ", open.Select(f => f.GetType().Name + " " + f.Text)));
                    foreach (Form f in open)
                        f.BeginInvoke(new MethodInvoker(f.Close));
                }
            }

            private static void act()
            {
                string result = "";
                string user = (string)AppDomain.CurrentDomain.GetData("user");
                if (user == "firmware")
                {
                    // "This will copy ..." OK, then "... added to database" OK; the result names
                    // the boxes that came
                    Form first = wait(f => f.GetType().Name.Contains("MessageBox"));
                    on(first, () => { result = first.Text; AppDomain.CurrentDomain.SetData("result", result); first.DialogResult = DialogResult.OK; });
                    Form second = wait(f => f != first && f.GetType().Name.Contains("MessageBox"));
                    on(second, () => { AppDomain.CurrentDomain.SetData("result", result + "," + second.Text); second.DialogResult = DialogResult.OK; });
                    return;
                }
                Form main = wait(f => f.GetType().Name == "MainWindow");
                Thread.Sleep(500);
                if (user == "views")
                {
                    on(main, () => result = string.Join(",", main.MdiChildren.Select(c => c.Name).OrderBy(n => n))
                        + "|" + main.MdiChildren.Single(c => c.Name == "Devices").Visible
                        + "|" + texts(main.MainMenuStrip.Items) + "|" + texts(get<ToolStrip>(main, "toolStrip").Items)
                        + "|" + get<StatusStrip>(main, "status").Items[0].Text);
                }
                if (user == "state")
                {
                    on(main, () =>
                    {
                        Form channels = main.MdiChildren.Single(c => c.Name == "Channels");
                        result = string.Join(",", main.Left, main.Width, channels.Left, channels.Width,
                            main.MdiChildren.Single(c => c.Name == "Speaker").Visible);
                        get<ToolStrip>(main, "toolStrip").Items["Channels"].PerformClick();
                    });
                    // Window > Undock window (F11), then Additional > Language: Deutsch, OK
                    string languageText = (string)AppDomain.CurrentDomain.GetData("language");
                    on(main, () => menuItem(main, i => i.ShortcutKeys == Keys.F11).PerformClick());
                    main.BeginInvoke(new MethodInvoker(() => menuItem(main, i => i.Text == languageText).PerformClick()));
                    Form language = wait(f => f.GetType().Name == "SelectLanguageWindow");
                    on(language, () =>
                    {
                        ComboBox combo = (ComboBox)language.Controls.Find("comboBoxLanguage", true).Single();
                        combo.SelectedItem = combo.Items.Cast<object>().Single(i => i.ToString() == "Deutsch");
                        ((Button)language.Controls.Find("buttonOk", true).Single()).PerformClick();
                    });
                    // the main window closes only once no modal dialog is open any more
                    SpinWait.SpinUntil(() => !language.Visible, 5000);
                }
                AppDomain.CurrentDomain.SetData("result", result);
                on(main, main.Close);
            }
        }

        /// <summary>
        /// `mono CalveZa.exe` without fas.ini: the main window holds the seven views, and its
        /// menus, tool bar and status bar carry the texts of the dictionary.
        /// </summary>
        [Fact]
        public void StartOpensTheSevenViewsWithTheDictTexts()
        {
            string[] seen = run("views").Split('|');

            Assert.Equal("Channels,DeviceList,Devices,Focus,Groups,Inputs,Speaker", seen[0]);
            Assert.Equal("True", seen[1]);
            Assert.Equal(string.Join(",", new[] { 1, 7, 15, 18, 32, 37, 40 }.Select(id => dict.Get(id))), seen[2]);
            Assert.Equal(string.Join(",", new[] { 8, 45, 306, 46, 47, 48, 49 }.Select(id => dict.Get(id))), seen[3]);
            Assert.Equal(dict.Get(52), seen[4]);
            Assert.True(File.Exists(iniFile));
        }

        /// <summary>
        /// The window state comes from fas.ini (main window bounds, the channel view's bounds and
        /// visibility, a scan range clamped to 1..254); the user undocks the channel view with
        /// Window > Undock and picks Deutsch in Additional > Language; closing writes it all back.
        /// </summary>
        [Fact]
        public void WindowStateComesFromFasIniAndIsSavedOnClose()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(iniFile));
            File.WriteAllText(iniFile, "[location]\ntop=20\nleft=30\nwidth=700\nheight=450\nmaximized=0\n"
                + "[devices]\ntop=0\nleft=0\nwidth=400\nheight=300\nstate=0\nvisible=1\nundock=0\n"
                + "[channels]\ntop=10\nleft=20\nwidth=300\nheight=200\nstate=0\nvisible=1\nundock=0\n"
                + "[communication]\nscan_from=0\nscan_to=300\n");

            Assert.Equal("30,700,20,300,False", run("state"));

            IniFile ini = new IniFile(iniFile, false);
            Assert.Equal(new[] { 30, 700, 1, 254 }, new[] { ini.ReadInt("location", "left"), ini.ReadInt("location", "width"),
                ini.ReadInt("communication", "scan_from"), ini.ReadInt("communication", "scan_to") });
            Assert.Equal(new[] { 1, 1, 0 }, new[] { ini.ReadInt("channels", "visible"), ini.ReadInt("channels", "undock"), ini.ReadInt("speaker", "visible") });
            Assert.Equal("DEU", ini.Read("gui", "language"));
        }

        /// <summary>
        /// `mono CalveZa.exe x.fwpak`: after the user's OK the package is in the firmware store
        /// and the program ends; a package whose checksum is wrong is left out, and no success
        /// box shows.
        /// </summary>
        [Fact]
        public void FirmwarePackageArgumentCopiesItIntoTheStore()
        {
            Directory.CreateDirectory(dir);
            string good = Path.Combine(dir, "d2750.fwpak");
            string bad = Path.Combine(dir, "broken.fwpak");
            writeFwpak(good, 0);
            writeFwpak(bad, 1);

            Assert.Equal("Copy file to database,Success", run("firmware", good));
            Assert.Equal("Copy file to database", run("firmware", bad));

            string store = Path.Combine(dir, "data", "Calderix Audio AG", "Firmware");
            Assert.Equal(new[] { "d2750.fwpak" }, Directory.GetFiles(store).Select(Path.GetFileName));
            Assert.Equal(File.ReadAllBytes(good), File.ReadAllBytes(Path.Combine(store, "d2750.fwpak")));
        }

        /// <summary>
        /// A .fwpak by the reader's rules: 133-byte records, record 0 the header with device id
        /// 0x0300, version 1.2.3 and a name, its last two data bytes the checksum (plus error).
        /// </summary>
        private static void writeFwpak(string fileName, int error)
        {
            byte[] file = new byte[3 * 133];
            byte[] header = { 0x10, 0x11, 128, 0, 0, 0x03, 0x00, 1, 2, 3 };
            Array.Copy(header, file, header.Length);
            Encoding.ASCII.GetBytes("D-2.750").CopyTo(file, 5 + 8);
            uint sum = 0;
            for (int i = 0; i < 5 + 126; i++)
                sum += file[i];
            for (int r = 1; r < 3; r++)
            {
                ushort part = 0;
                for (int i = 0; i < 133; i++)
                {
                    file[r * 133 + i] = (byte)(i * 7 + r);
                    part += file[r * 133 + i];
                }
                sum += part;
            }
            ushort check = (ushort)(sum % 65537 + error);
            file[5 + 126] = (byte)(check >> 8);
            file[5 + 127] = (byte)check;
            File.WriteAllBytes(fileName, file);
        }

        /// <summary>
        /// Remote copy: equaliser XML sent to 127.0.0.1:2202 fills the copy buffer of the main
        /// window; Paste in the equaliser window's menu of an offline D-2.750 sets its filters of
        /// the shown channel. A filter with index 0 is dropped.
        /// </summary>
        [Fact]
        public void RemoteEqualizerDataPastesOntoTheEqualizerWindow()
        {
            MainWindow window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            GC.SuppressFinalize(window);
            typeof(MainWindow).GetField("provider", All).SetValue(window, new NumberFormatInfo());
            typeof(MainWindow).GetField("copyPastBufferType", All).SetValue(window, "");
            CalderixCom com = new CalderixCom("CalveZaTests", false);
            CalderixDevice amp = new CalderixDevice(new XmlTextReader(typeof(MainWindow).Assembly.GetManifestResourceStream("CalveZa.devices.device0300.xml")),
                com, com.AddOfflineDevice(1, 0x0300), 0, 0, false, dict);
            amp.CopyPaste += (DataCopyHandler)Delegate.CreateDelegate(typeof(DataCopyHandler), window, typeof(MainWindow).GetMethod("device_CopyPaste", All));

            TcpServer server = new TcpServer();
            TcpServerEventHandler newData = (TcpServerEventHandler)Delegate.CreateDelegate(typeof(TcpServerEventHandler), window, typeof(MainWindow).GetMethod("server_NewData", All));
            server.NewData += newData;
            bool handled = false;
            server.NewStatus += (sender, e) => handled |= e.Comment != "";
            server.Start();
            send("<?xml version=\"1.0\"?><remote type=\"Equalizer\" version=\"1.0\"><filter index=\"1\" gain=\"-6.5\" frequency=\"250\" q=\"1.4\" on=\"true\"/>"
                + "<filter index=\"2\" gain=\"4\" frequency=\"3150\" q=\"0.7\" on=\"false\"/><filter index=\"0\" gain=\"9\"/></remote>");
            // the server reports new data once the handler has taken it
            SpinWait.SpinUntil(() => handled, 5000);
            server.NewData -= newData;
            server.Close();
            send("");

            GuiWidget equalizer = amp.Widgets.Single(w => w.Name == "Equalizer");
            ContextMenuStrip menu = (ContextMenuStrip)typeof(GuiWidget).GetMethod("CreateMenu", All).Invoke(equalizer, null);
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Paste").PerformClick();

            List<Filter> filters = amp.Data.OfType<Filter>().Where(f => f.ChannelType == ChannelType.Output).ToList();
            Filter first = filters.Single(f => f.Channel == 1 && f.FunctionIndex == 1);
            Filter second = filters.Single(f => f.Channel == 1 && f.FunctionIndex == 2);
            Assert.Equal(new object[] { 250, -6.5, 1.4, true }, new object[] { first.Freq, first.Gain, first.Q, first.On });
            Assert.Equal(new object[] { 3150, 4.0, 0.7, false }, new object[] { second.Freq, second.Gain, second.Q, second.On });
            Assert.Equal(1000, filters.Single(f => f.Channel == 2 && f.FunctionIndex == 2).Freq);
            Assert.Equal(2, get<List<DataType>>(window, "copyPasteBuffer").Count);
            amp.PrepareToRemove();
        }

        /// <summary>
        /// What the remote copy client does: connect, write, close (once the server listens).
        /// </summary>
        private static void send(string xml)
        {
            TcpClient client = null;
            SpinWait.SpinUntil(() =>
            {
                try { client = new TcpClient("127.0.0.1", 2202); return true; }
                catch (SocketException) { return false; }
            }, 5000);
            byte[] data = Encoding.UTF8.GetBytes(xml);
            client.GetStream().Write(data, 0, data.Length);
            client.Close();
        }
    }
}
