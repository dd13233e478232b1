/*
 * Builds the main MDI window and wires its parts together. The constructor evaluates the
 * single-instance mutex, command line and ini settings, creates the dictionary, the communication
 * object, menus, status bar, toolbar and the seven view forms, then opens communication and the
 * optional TCP copy server. The devices dictionary created here is handed to the channel, inputs,
 * group and speaker views, so all of them see the same device set that the event handlers change.
 * Window and MDI form geometry are restored from the ini file in initMdiLocations and written back
 * by saveMdiLocations during cleanUp, one ini section per form named after its lowercase Name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Threading;
using Calderix;
using Calderix.GUI;
using Calderix.Communication;
using Calderix.Focus;
using CalveZa.AdvancedSettings;
using Calderix.Remote;
using Calderix.Communication.Types;

namespace CalveZa
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Scan address range handed to DeviceScan; defaults 1 to 32, replaced from the ini file in
        /// initConfig and stored back in cleanUp.
        /// </summary>
        int fromDeviceAddr = 1;
        int toDeviceAddr = 32;


        private Thread controlThread;
        private ChannelView channelView;
        private InputsView inputsView;
        private GuiPanel guiDeviceView;
        private GuiPanel guiSpeakerView;
        private GuiPanel guiGroupView;
        private Notification notificationConsole;
        /// <summary>
        /// Central device table keyed by device address. It is shared with the channel, inputs,
        /// group and speaker views and is read and changed from both the UI thread and the control
        /// thread.
        /// </summary>
        ConcurrentDictionary<int, CalderixDevice> devices = new ConcurrentDictionary<int, CalderixDevice>();
        private CalderixCom com;
        private MenuStrip menu = new MenuStrip();
        private ToolStrip toolStrip = new ToolStrip();
        private StatusStrip status = new StatusStrip();
        private ToolStripButton netSwitch;
        private ToolStripMenuItem menuFocusLine;
        /// <summary>
        /// Serialises address changes in changeIdPostClear and device removal during a project
        /// layout load. Both wait for the UI thread while holding it, so the UI thread never takes it.
        /// </summary>
        private Object lockObject = new Object();
        private ToolStripButton netStat;
        private ToolStripButton deviceOnlineStatus;
        private ToolStripButton deviceHardwareStatus;
        /// <summary>
        /// Read from the ini key gui/ping and passed to the device list.
        /// </summary>
        private bool showPing;

        private MdiForm formDeviceView;
        private MdiForm formChannelView;
        private MdiForm formInputsView;
        private MdiForm formSpeakerView;
        private MdiForm formGroupView;
        private MdiForm formFocusLine;
        private MdiForm formDeviceList;

        Calderix.Focus.FocusLinePanel focusLine;
        GfxLoader skin;
        Groups groups;
        Speakers speakers;
        string iniFileName;
        IniFile inifile;

        private const string COMPANY_NAME = "Calderix Audio AG";
        private const string APPLICATION_NAME = "CalveZa";

        /// <summary>
        /// Named mutex owned by the first running instance; newInstance tells whether this process
        /// created it, and -new on the command line forces it true.
        /// </summary>
        private Mutex appMutex;
        private bool newInstance;

        private Dict dict;
        /// <summary>
        /// Set from the ini key communication/remotecopy; enables the TCP server and the famsa
        /// status label.
        /// </summary>
        private bool remoteCopyFamsa;
        private ToolStripStatusLabel famsaStatus;
        private ToolStripButton warningStatus;
        /// <summary>
        /// Project file given on the command line; MainWindow_Shown loads it and then clears it.
        /// </summary>
        string autoloadFile = "";

        /// <summary>
        /// Start position for the next device's widgets in the device view; addDevice advances it.
        /// </summary>
        private int createPositionX;
        private int createPositionY;
        /// <summary>
        /// Set on the UI thread by loadProjectFromFile and consumed by controlThreadLoop; the three
        /// flags after it record which parts the user chose to load.
        /// </summary>
        private bool loadProjectFlag;
        private bool loadProjectLayout;
        private bool loadProjectData;
        private bool loadSpeakerPresets;
        private DeviceList deviceList;
        private bool loadProjectIsInProgress;
        /// <summary>
        /// Copied data plus, in copyPastBufferType, the type name they came from; a paste applies
        /// only when the target reports the same name.
        /// </summary>
        private List<DataType> copyPasteBuffer;
        /// <summary>
        /// True only while the scan dialog is open; com_Collision stays silent then.
        /// </summary>
        private bool deviceScanActive;
        /// <summary>
        /// Parsed project kept between loadProjectFromFile on the UI thread and loadProject on the
        /// control thread.
        /// </summary>
        private LoadFileBase project;

        /// <summary>
        /// Language codes accepted from the ini file; any other value leaves currentLanguage at
        /// "ENU".
        /// </summary>
        private string[] languages = new string[] { "ENU", "DEU", "FRA", "NOR", "CHS", "FIN", "PLK" };
        private string currentLanguage = "ENU";
        /// <summary>
        /// Addresses queued for removal by the device list; drained by controlThreadLoop.
        /// </summary>
        private ConcurrentQueue<int> removeList = new ConcurrentQueue<int>();
        private List<string> eventList = new List<string>();
        /// <summary>
        /// Keeps controlThreadLoop running and gates the file menu actions; cleanUp clears it.
        /// </summary>
        private bool run = true;
        private string copyPastBufferType = "";
        /// <summary>
        /// Number format for parsing copy XML; initProvider sets a "." decimal separator and plus
        /// and minus signs before each parse.
        /// </summary>
        protected System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
        /// <summary>
        /// Pending address changes keyed by the send id of the request; added in
        /// guiDeviceList_ChangeId, removed in changeIdPostClear.
        /// </summary>
        private ConcurrentDictionary<int, DeviceScan.DeviceAddrChangeInformation> deviceAddrChangeList = new ConcurrentDictionary<int, DeviceScan.DeviceAddrChangeInformation>();
        /// <summary>
        /// Last status text from the TCP server, without its comment.
        /// </summary>
        private string lastFamsaStatusText = "";


        /// <summary>
        /// The order matters. Ini settings and the dictionary come before anything showing text;
        /// com is created before the views because createFocusLine needs it; skin and channelView
        /// exist before createGroupView, which passes both to Groups; initStatus creates
        /// famsaStatus before initRemoteCopyFamsa writes to it; com is opened only after all views
        /// exist. A second instance shows a message and stops after the dictionary.
        /// </summary>
        public MainWindow(string[] args)
        {
            InitializeComponent();
            initAppMutex();
            initArguments(args);
            initConfig();
            initLanguageDictionary();

            if (!newInstance)
            {
                System.Windows.Forms.MessageBox.Show(dict.Get(50), dict.Get(51), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            com = new CalderixCom(APPLICATION_NAME, true);
            initMainWindow();
            skin = new GfxLoader();
            initMenu();
            initStatus();
            initToolBar();
            initMainWindowLayout();

            createDeviceView();
            createChannelView();
            createInputsView();
            createGroupView();
            createSpeakerView();
            createDeviceList();
            createFocusLine();

            notificationConsole = new Notification();
            notificationConsole.Owner = this;

            copySpeakerDatabase();
            initCom();
            initRemoteCopyFamsa();
        }


        #region functions

        #region create views

        /// <summary>
        /// Device view: a zoomable, mouse-selectable panel filling an MDI form named "Devices", the
        /// name that getFormFromName and the toolbar use.
        /// </summary>
        private void createDeviceView()
        {
            this.guiDeviceView = new Calderix.GUI.GuiPanel(true);
            this.guiDeviceView.Margin = new Padding(0);
            this.guiDeviceView.MouseSelectionEnabled = true;
            this.guiDeviceView.Dock = DockStyle.Fill;
            this.guiDeviceView.ZoomEnabled = true;
            // MdiForm
            this.formDeviceView = new MdiForm(this, true);
            this.formDeviceView.Text = System.Convert.ToString(dict.Get(9));
            this.formDeviceView.Name = "Devices";
            formLoadIcon(this.formDeviceView, "devices.ico");
            // hook into main window
            this.guiDeviceView.Parent = this.formDeviceView;
            this.formDeviceView.MdiParent = this;
            this.formDeviceView.SetMainGuiElement(this.guiDeviceView);
        }

        /// <summary>
        /// Channel view form named "Channels"; its copy and paste requests go to the same
        /// device_CopyPaste handler as the devices' own.
        /// </summary>
        private void createChannelView()
        {
            this.formChannelView = new MdiForm(this, true);
            this.formChannelView.Text = System.Convert.ToString(dict.Get(10));
            this.formChannelView.Name = "Channels";
            formLoadIcon(this.formChannelView, "channels.ico");

            this.channelView = new ChannelView(this.formChannelView, devices, dict);
            this.channelView.CopyPaste += new DataCopyHandler(device_CopyPaste);

            this.formChannelView.SetChannelView(this.channelView);

            this.formChannelView.MdiParent = this;
        }


        /// <summary>
        /// Works like the channel view, under the form name "Inputs".
        /// </summary>
        private void createInputsView()
        {
            this.formInputsView = new MdiForm(this, true);
            this.formInputsView.Text = System.Convert.ToString(dict.Get(306));
            this.formInputsView.Name = "Inputs";
            formLoadIcon(this.formInputsView, "inputs.ico");

            this.inputsView = new InputsView(this.formInputsView, devices, dict);
            this.inputsView.CopyPaste += new DataCopyHandler(device_CopyPaste);

            this.formInputsView.SetInputsView(this.inputsView);

            this.formInputsView.MdiParent = this;
        }

        /// <summary>
        /// Group panel plus the Groups object, which receives the channel view, devices and skin;
        /// its Redraw event pushes all group elements into the panel through groups_Redraw.
        /// </summary>
        private void createGroupView()
        {
            this.guiGroupView = new Calderix.GUI.GuiPanel(true);
            this.guiGroupView.Margin = new Padding(0);
            this.guiGroupView.ZoomEnabled = true;
            this.guiGroupView.Dock = DockStyle.Fill;
            // MdiForm
            this.formGroupView = new MdiForm(this, true);
            this.formGroupView.Text = System.Convert.ToString(dict.Get(12));
            this.formGroupView.Name = "Groups";
            formLoadIcon(this.formGroupView, "groups.ico");
            // hook into main window
            this.guiGroupView.Parent = this.formGroupView;
            this.formGroupView.MdiParent = this;
            this.formGroupView.SetMainGuiElement(this.guiGroupView);

            groups = new Groups(channelView, devices, skin, dict);
            groups.Redraw += new EventHandler(groups_Redraw);
        }


        /// <summary>
        /// Speaker view; speakers shares copy and paste with the other views and forwards stack
        /// combine requests to the focus line through speakers_CombineSpeaker.
        /// </summary>
        private void createSpeakerView()
        {
            this.guiSpeakerView = new Calderix.GUI.GuiPanel(true);
            this.guiSpeakerView.Margin = new Padding(0);
            this.guiSpeakerView.Dock = DockStyle.Fill;
            this.guiSpeakerView.ZoomEnabled = true;

            // MdiForm
            this.formSpeakerView = new MdiForm(this, true);
            formLoadIcon(this.formSpeakerView, "speaker.ico");
            this.formSpeakerView.Text = System.Convert.ToString(dict.Get(11));
            this.formSpeakerView.Name = "Speaker";
            this.formSpeakerView.SetMainGuiElement(guiSpeakerView);

            speakers = new Speakers(this.formSpeakerView, this.guiSpeakerView, devices, dict);
            speakers.CopyPaste += new DataCopyHandler(device_CopyPaste);
            speakers.CombineSpeaker += new SpeakerCombineEventHandler(speakers_CombineSpeaker);
            // MdiForm
            this.formSpeakerView.SetSpeakerView(speakers);
            this.formSpeakerView.MdiParent = this;
        }

        /// <summary>
        /// Device list form; each list action is bound to one handler, e.g. Remove to
        /// guiDeviceList_Remove, which queues the address for the control thread.
        /// </summary>
        private void createDeviceList()
        {
            // create MdiForm
            this.formDeviceList = new MdiForm(this, true);
            this.formDeviceList.Name = "DeviceList";
            formLoadIcon(this.formDeviceList, "device_list.ico");
            // hook into main window
            this.deviceList = new DeviceList(dict, showPing);
            this.formDeviceList.Text = System.Convert.ToString(dict.Get(8));
            this.formDeviceList.MdiParent = this;
            this.deviceList.SetView(this.formDeviceList);
            //EVENTS
            this.deviceList.ReAssign += new DeviceActionEventHandler(deviceList_ReAssign);
            this.deviceList.Remove += new DeviceActionEventHandler(guiDeviceList_Remove);
            this.deviceList.Readback += new DeviceActionEventHandler(guiDeviceList_Readback);
            this.deviceList.Show += new DeviceActionEventHandler(deviceList_Show);
            this.deviceList.Reset += new DeviceActionEventHandler(guiDeviceList_Reset);
            this.deviceList.ResetSpeaker += new DeviceActionEventHandler(guiDeviceList_ResetSpeaker);
            this.deviceList.ChangeId += new DeviceChangeIdEventHandler(guiDeviceList_ChangeId);
            this.deviceList.Rename += new DeviceActionEventHandler(deviceList_Rename);
            this.deviceList.ShowSettings += new DeviceActionEventHandler(deviceList_ShowSettings);
            this.deviceList.ShowAdvancedSettings += new DevicesActionEventHandler(deviceList_ShowAdvancedSettings);
            this.deviceList.ShowInfo += new DeviceActionEventHandler(deviceList_ShowInfo);
            this.deviceList.ManageSpeakerPresets += new DevicesActionEventHandler(deviceList_ManageSpeakerPresets);
            this.deviceList.SavePresets += new DevicesActionEventHandler(deviceList_SavePresets);
            this.deviceList.LoadPresets += new DevicesActionEventHandler(deviceList_LoadPresets);
        }

        /// <summary>
        /// Created at most once and only when a communication object exists; otherwise
        /// formFocusLine stays null and getFormFromName, saveMdiLocations and initMdiLocations pass
        /// over it.
        /// </summary>
        private void createFocusLine()
        {
            if (focusLine == null && com != null)
            {
                this.formFocusLine = new MdiForm(this, false);
                formLoadIcon(this.formFocusLine, "focus.ico");
                this.formFocusLine.Text = System.Convert.ToString(dict.Get(13));
                this.formFocusLine.Name = "Focus";
                this.formFocusLine.MdiParent = this;

                focusLine = new Calderix.Focus.FocusLinePanel(this.formFocusLine, DeviceXmlResources.DEVMODE);
                focusLine.RestoreStack += new FocusLinePanel.RestoreStackDelegate(focusLine_RestoreStack);
            }
        }

        #endregion


        #region Events from Speaker

        /// <summary>
        /// Stack combine requests from the speaker view are passed on only while a focus line
        /// exists.
        /// </summary>
        private void speakers_CombineSpeaker(object sender, SpeakerCombineEventArgs e)
        {
            if (focusLine != null)
                focusLineCombineStacks(e);
        }

        #endregion


        #region callbacks from Focus Line

        /// <summary>
        /// Moves to the focus line's thread with BeginInvoke, then dispatches by request type. Each
        /// speaker trigger maps to the focus stack trigger of the same name; an unmatched trigger
        /// does nothing.
        /// </summary>
        private void focusLineCombineStacks(SpeakerCombineEventArgs e)
        {
            if (this.focusLine.InvokeRequired)
            {
                FocusLineCombineStacksDelegate d = new FocusLineCombineStacksDelegate(focusLineCombineStacks);
                this.focusLine.BeginInvoke(d, e);
                return;
            }

            switch (e.Type)
            {
                case SpeakerCombineEventArgsType.CreateFocusStack:
                    switch (e.SpeakerCombineTrigger)
                    {
                        case SpeakerCombineTrigger.User:
                            this.focusLine.CreateFocusStack(e.List, CreateFocusStackTrigger.User);
                            break;
                        case SpeakerCombineTrigger.LoadData:
                            this.focusLine.CreateFocusStack(e.List, CreateFocusStackTrigger.LoadData);
                            break;
                        case SpeakerCombineTrigger.LoadLayout:
                            this.focusLine.CreateFocusStack(e.List, CreateFocusStackTrigger.LoadLayout);
                            break;
                        case SpeakerCombineTrigger.Restore:
                            this.focusLine.CreateFocusStack(e.List, CreateFocusStackTrigger.Restore);
                            break;
                    }
                    break;
                case SpeakerCombineEventArgsType.CreateSubArray:
                    this.focusLine.CreateSubArray(e.List, e.Distance);
                    break;
                case SpeakerCombineEventArgsType.Release:
                    this.focusLine.ReleaseStackOrArray(e.List);
                    break;
            }
        }

        /// <summary>
        /// Restoring a stack flows back from the focus line to the speaker view.
        /// </summary>
        private void focusLine_RestoreStack(RestoreStackEventArgs e)
        {
            speakers.RestoreStack(e.Stack);
        }

        /// <summary>
        /// Uses Invoke, so the caller waits until the focus panel has received the device.
        /// </summary>
        private void focusLineAddDevice(CalderixDevice device, bool startSending)
        {
            if (this.focusLine.InvokeRequired)
            {
                NewDeviceDelegate d = new NewDeviceDelegate(focusLineAddDevice);
                this.focusLine.Invoke(d, new object[] { device, startSending });
                return;
            }

            // Only this subset of the device data is handed to the focus panel. Crossovers are
            // included only when they are the special (focus) ones with DspAddrLsb 3 or 4.
            if (device.IsLineFocusDevice)
            {
                List<DataType> dataList = new List<DataType>();

                foreach (DataType data in device.Data)
                {
                    if (data is LineFocusParameters)
                        dataList.Add(data);
                    if (data is FocusGainLine)
                        dataList.Add(data);
                    if (data is FocusDelay)
                        dataList.Add(data);
                    if (data is Xover)
                    {
                        if (data.ChannelType == ChannelType.Special)
                        {
                            if (data.DspAddrLsb == 3 || data.DspAddrLsb == 4)
                                dataList.Add(data);
                        }
                    }
                    if (data is PositionSensor)
                        dataList.Add(data);
                    if (data is CardioidSwitch)
                        dataList.Add(data);
                    if (data is StackMate)
                        dataList.Add(data);
                }

                this.focusLine.AddDevice(device.Status, dataList);
            }
        }

        /// <summary>
        /// True only for a device in the table that is flagged as a line focus device.
        /// </summary>
        private bool isFocusLineDevice(int deviceAddr)
        {
            bool result = false;

            CalderixDevice device = deviceFromDeviceAddr(deviceAddr);
            if (device != null)
            {
                if (device.IsLineFocusDevice)
                    result = true;
            }

            return result;
        }

        #endregion


        #region FOCUS Menu

        private void menu_FocusLoadConfiguration(object sender, EventArgs e)
        {

        }

        private void menu_FocusSaveConfiguration(object sender, EventArgs e)
        {

        }

        private void menu_FocusLoadLine(object sender, EventArgs e)
        {

        }

        #endregion


        #region init

        /// <summary>
        /// With initiallyOwned true, newInstance reports whether this process created the named
        /// mutex; the handle is kept until cleanUp closes it.
        /// </summary>
        private void initAppMutex()
        {
            string mutexName = "CalveZa";
            appMutex = new Mutex(true, mutexName, out newInstance);
        }

        /// <summary>
        /// Each argument is checked in order: anything containing "?" or "help" shows the usage
        /// text, "-new" overrides the mutex result, "-devmode" and "-log" switch modes, and
        /// anything else is taken as a project file, the last one winning. It runs after
        /// initAppMutex so -new can override newInstance.
        /// </summary>
        private void initArguments(string[] args)
        {
            foreach (string s in args)
            {
                if (s.Contains("?") || s.Contains("help"))
                    System.Windows.Forms.MessageBox.Show("Parameters: \n\n-new : ignores already running instance\nfilename : loads project", "CalveZa Parameters");
                else if (s == "-new")
                    newInstance = true;
                else if (s == "-devmode")
                    DeviceXmlResources.InitDevMode();
                else if (s == "-log")
                    SystemLog.Enable();
                else
                    autoloadFile = s;
            }
        }

        /// <summary>
        /// Reads window bounds, language, scan range and option flags from the ini file in the
        /// roaming application data folder, but only when that file exists. The folder is created
        /// first and a failure there is ignored.
        /// </summary>
        private void initConfig()
        {
            // create inifile
            string INI_PATH = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar + COMPANY_NAME + Path.DirectorySeparatorChar + APPLICATION_NAME + Path.DirectorySeparatorChar;
            iniFileName = INI_PATH + "fas.ini";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(iniFileName));
            }
            catch
            {
            }
            inifile = new IniFile(iniFileName, false);

            string lang = "";
            if (System.IO.File.Exists(iniFileName))
            {
                Top = inifile.ReadInt("location", "top");
                Left = inifile.ReadInt("location", "left");
                Width = inifile.ReadInt("location", "width");
                Height = inifile.ReadInt("location", "height");
                if (inifile.ReadInt("location", "maximized") == 1)
                    WindowState = FormWindowState.Maximized;

                lang = inifile.Read("gui", "language").Trim();

                // Clamps the scan range: a start below the first address becomes that address, an
                // end below it becomes 32, and either above the last address is cut to it.
                // Example: a stored end of 0 becomes 32.
                fromDeviceAddr = inifile.ReadInt("communication", "scan_from");
                toDeviceAddr = inifile.ReadInt("communication", "scan_to");
                if (fromDeviceAddr < CalderixCom.FirstDeviceAddr)
                    fromDeviceAddr = CalderixCom.FirstDeviceAddr;
                if (toDeviceAddr < CalderixCom.FirstDeviceAddr)
                    toDeviceAddr = 32;
                if (fromDeviceAddr > CalderixCom.LastDeviceAddr)
                    fromDeviceAddr = CalderixCom.LastDeviceAddr;
                if (toDeviceAddr > CalderixCom.LastDeviceAddr)
                    toDeviceAddr = CalderixCom.LastDeviceAddr;

                if (inifile.ReadInt("communication", "remotecopy") == 1)
                    remoteCopyFamsa = true;
                if (inifile.ReadInt("gui", "ping") == 1)
                    showPing = true;
            }

            //set default language
            if (lang == "")
            {
                // Without a stored language, "DEU" is chosen when the UI culture's three-letter
                // Windows name is "DEU"; any other culture keeps "ENU".
                System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentUICulture;
                if (ci.ThreeLetterWindowsLanguageName == "DEU")
                    lang = ci.ThreeLetterWindowsLanguageName;

            }

            // Only codes listed in languages are accepted; an unknown stored code leaves
            // currentLanguage at "ENU".
            foreach (string l in languages)
            {
                if (l == lang)
                    currentLanguage = l;
            }
        }

        private void initLanguageDictionary()
        {
            dict = new Dict(currentLanguage);
        }

        /// <summary>
        /// Falls back to 10,10 and 900 by 550 when the restored bounds do not intersect the working
        /// area of the screen holding the window.
        /// </summary>
        private void initMainWindow()
        {
            this.Text = "CalveZa " + Application.ProductVersion;

            Rectangle screen = Screen.FromControl(this).WorkingArea;
            Rectangle form = new Rectangle(Location, Size);
            if (!screen.IntersectsWith(form))
            {
                this.Top = 10;
                this.Left = 10;
                this.Width = 900;
                this.Height = 550;
            }

            // Makes this form the MDI container that the view forms attach to.
            IsMdiContainer = true;
        }

        /// <summary>
        /// Builds the menu bar from dictionary texts and binds each item to its handler; the red
        /// developer item appears only in dev mode.
        /// </summary>
        private void initMenu()
        {
            ToolStripMenuItem menuFile = new ToolStripMenuItem(System.Convert.ToString(dict.Get(1)));

            ToolStripMenuItem menuFileLoad = new ToolStripMenuItem(System.Convert.ToString(dict.Get(2)), null, new EventHandler(this.menu_LoadProject));
            menuFileLoad.ShortcutKeys = ((Keys)(((Keys.Control | Keys.Shift) | Keys.O)));
            menuFileLoad.ShowShortcutKeys = true;
            ToolStripMenuItem menuFileSaveAs = new ToolStripMenuItem(System.Convert.ToString(dict.Get(3)), null, new EventHandler(this.menu_SaveProjectAs));
            menuFileSaveAs.ShortcutKeys = ((Keys)(((Keys.Control | Keys.Shift) | Keys.S)));
            menuFileSaveAs.ShowShortcutKeys = true;
            ToolStripMenuItem menuFilePresetImport = new ToolStripMenuItem(System.Convert.ToString(dict.Get(5)), null, new EventHandler(this.menu_ImportPreset));
            menuFilePresetImport.ShortcutKeys = ((Keys)((Keys.Control | Keys.O)));
            menuFilePresetImport.ShowShortcutKeys = true;
            ToolStripMenuItem menuFilePresetExport = new ToolStripMenuItem(System.Convert.ToString(dict.Get(4)), null, new EventHandler(this.menu_ExportPreset));

            menuFilePresetExport.ShortcutKeys = ((Keys)((Keys.Control | Keys.S)));
            menuFilePresetExport.ShowShortcutKeys = true;


            menuFile.DropDownItems.Add(menuFileLoad);
            menuFile.DropDownItems.Add(menuFileSaveAs);
            menuFile.DropDownItems.Add("-");
            menuFile.DropDownItems.Add(menuFilePresetImport);
            menuFile.DropDownItems.Add(menuFilePresetExport);
            menuFile.DropDownItems.Add("-");
            menuFile.DropDownItems.Add(System.Convert.ToString(dict.Get(6)), null, new EventHandler(this.menu_Exit));

            ToolStripMenuItem menuView = new ToolStripMenuItem(System.Convert.ToString(dict.Get(7)));

            ToolStripMenuItem menuDeviceList = new ToolStripMenuItem(System.Convert.ToString(dict.Get(8)), null, new System.EventHandler(this.showDeviceList_Click));
            menuDeviceList.ShortcutKeys = ((Keys)(((Keys.Control
                        | Keys.D))));
            menuDeviceList.ShowShortcutKeys = true;
            ToolStripMenuItem menuDeviceView = new ToolStripMenuItem(System.Convert.ToString(dict.Get(9)), null, new System.EventHandler(this.menu_ShowDeviceView));
            menuDeviceView.ShortcutKeys = ((Keys)(Keys.F4));
            menuDeviceView.ShowShortcutKeys = true;
            ToolStripMenuItem menuInputsView = new ToolStripMenuItem(System.Convert.ToString(dict.Get(306)), null, new System.EventHandler(this.menu_ShowInputsView));
            menuInputsView.ShortcutKeys = ((Keys)(Keys.F5));
            menuInputsView.ShowShortcutKeys = true;
            ToolStripMenuItem menuChannelView = new ToolStripMenuItem(System.Convert.ToString(dict.Get(10)), null, new System.EventHandler(this.menu_ShowChannelView));
            menuChannelView.ShortcutKeys = ((Keys)(Keys.F6));
            menuChannelView.ShowShortcutKeys = true;
            ToolStripMenuItem menuSpeakerView = new ToolStripMenuItem(System.Convert.ToString(dict.Get(11)), null, new System.EventHandler(this.menu_ShowSpeakerView));
            menuSpeakerView.ShortcutKeys = ((Keys)(Keys.F7));
            menuSpeakerView.ShowShortcutKeys = true;
            ToolStripMenuItem menuGroupView = new ToolStripMenuItem(System.Convert.ToString(dict.Get(12)), null, new System.EventHandler(this.menu_ShowGroupView));
            menuGroupView.ShortcutKeys = ((Keys)(Keys.F8));
            menuGroupView.ShowShortcutKeys = true;
            ToolStripMenuItem menuFocusLineView = new ToolStripMenuItem(System.Convert.ToString(dict.Get(13)), null, new System.EventHandler(this.menu_ShowFocusLine));
            menuFocusLineView.ShortcutKeys = ((Keys)(Keys.F9));
            menuFocusLineView.ShowShortcutKeys = true;

            menuView.DropDownItems.Add(menuDeviceList);
            menuView.DropDownItems.Add(menuDeviceView);
            menuView.DropDownItems.Add(menuInputsView);
            menuView.DropDownItems.Add(menuChannelView);
            menuView.DropDownItems.Add(menuSpeakerView);
            menuView.DropDownItems.Add(menuGroupView);
            menuView.DropDownItems.Add(menuFocusLineView);
            menuView.DropDownItems.Add("-");

            // Zoom
            ToolStripMenuItem menuZoom = new ToolStripMenuItem(System.Convert.ToString(dict.Get(14)));
            menuZoom.DropDownItems.Add("50%", null, new System.EventHandler(this.zoom50_Click));
            menuZoom.DropDownItems.Add("75%", null, new System.EventHandler(this.zoom75_Click));
            ToolStripMenuItem submenu200 = new ToolStripMenuItem("100%", null, new System.EventHandler(this.zoom100_Click));
            submenu200.ShortcutKeys = ((Keys)((Keys.Control | Keys.D1)));
            submenu200.ShowShortcutKeys = true;
            menuZoom.DropDownItems.Add(submenu200);
            menuZoom.DropDownItems.Add("200%", null, new System.EventHandler(this.zoom200_Click));

            menuView.DropDownItems.Add(menuZoom);

            ToolStripMenuItem menuDevice = new ToolStripMenuItem(System.Convert.ToString(dict.Get(15)));
            ToolStripMenuItem submenuDeviceAddOfflineDevice = new ToolStripMenuItem(System.Convert.ToString(dict.Get(16)), null, new System.EventHandler(this.menu_AddOfflineDevice));
            submenuDeviceAddOfflineDevice.ShortcutKeys = ((Keys)(Keys.F2));
            submenuDeviceAddOfflineDevice.ShowShortcutKeys = true;
            menuDevice.DropDownItems.Add(submenuDeviceAddOfflineDevice);
            ToolStripMenuItem submenuDeviceScan = new ToolStripMenuItem(System.Convert.ToString(dict.Get(17)), null, new System.EventHandler(this.menu_ScanDevice));
            submenuDeviceScan.ShortcutKeys = ((Keys)(Keys.F3));
            submenuDeviceScan.ShowShortcutKeys = true;
            menuDevice.DropDownItems.Add(submenuDeviceScan);

            ToolStripMenuItem menuGroup = new ToolStripMenuItem(System.Convert.ToString(dict.Get(18)));
            ToolStripMenuItem submenuGroupAddVolume = new ToolStripMenuItem(System.Convert.ToString(dict.Get(19)), null, new System.EventHandler(this.menu_AddVolumeGroup));
            submenuGroupAddVolume.ShortcutKeys = ((Keys)(((Keys.Control | Keys.L))));
            submenuGroupAddVolume.ShowShortcutKeys = true;
            menuGroup.DropDownItems.Add(submenuGroupAddVolume);
            menuGroup.DropDownItems.Add(System.Convert.ToString(dict.Get(20)), null, new System.EventHandler(this.menu_AddCustomGroup));

            // ----------------------

            menuFocusLine = new ToolStripMenuItem(System.Convert.ToString(dict.Get(28)));
            menuFocusLine.DropDownItems.Add(System.Convert.ToString(dict.Get(29)), null, new System.EventHandler(this.menu_FocusLoadConfiguration));
            menuFocusLine.DropDownItems.Add(System.Convert.ToString(dict.Get(30)), null, new System.EventHandler(this.menu_FocusSaveConfiguration));
            menuFocusLine.DropDownItems.Add("-");
            menuFocusLine.DropDownItems.Add(System.Convert.ToString(dict.Get(31)), null, new System.EventHandler(this.menu_FocusLoadLine));

            // ----------------------

            ToolStripMenuItem menuWindow = new ToolStripMenuItem(System.Convert.ToString(dict.Get(32)));

            menuWindow.DropDownItems.Add(System.Convert.ToString(dict.Get(33)), null, new System.EventHandler(this.menu_WindowsCascade));
            menuWindow.DropDownItems.Add(System.Convert.ToString(dict.Get(34)), null, new System.EventHandler(this.menu_WindowsTileHorizontal));
            menuWindow.DropDownItems.Add(System.Convert.ToString(dict.Get(35)), null, new System.EventHandler(this.menu_WindowsTileVertical));
            menuWindow.DropDownItems.Add(System.Convert.ToString(dict.Get(36)), null, new System.EventHandler(this.menu_WindowsArrangeIcons));
            menuWindow.DropDownItems.Add("-");

            ToolStripMenuItem subUnDock = new ToolStripMenuItem(System.Convert.ToString(dict.Get(300)), null, new System.EventHandler(this.menu_UnDock));
            subUnDock.ShortcutKeys = ((Keys)(Keys.F11));
            subUnDock.ShowShortcutKeys = true;
            menuWindow.DropDownItems.Add(subUnDock);
            menuWindow.DropDownItems.Add("-");
            menuWindow.DropDownItems.Add(System.Convert.ToString(dict.Get(8)), null, new System.EventHandler(this.menu_ShowMdiFormDeviceList));
            menuWindow.DropDownItems.Add(System.Convert.ToString(dict.Get(45)), null, new System.EventHandler(this.menu_ShowMdiFormDevices));
            menuWindow.DropDownItems.Add(System.Convert.ToString(dict.Get(46)), null, new System.EventHandler(this.menu_ShowMdiFormChannels));
            menuWindow.DropDownItems.Add(System.Convert.ToString(dict.Get(47)), null, new System.EventHandler(this.menu_ShowMdiFormSpeaker));
            menuWindow.DropDownItems.Add(System.Convert.ToString(dict.Get(48)), null, new System.EventHandler(this.menu_ShowMdiFormGroups));
            menuWindow.DropDownItems.Add(System.Convert.ToString(dict.Get(49)), null, new System.EventHandler(this.menu_ShowMdiFormFocus));

            // ---------------------- ADDITIONAL
            ToolStripMenuItem menuAdditional = new ToolStripMenuItem(System.Convert.ToString(dict.Get(37)));
            menuAdditional.DropDownItems.Add(System.Convert.ToString(dict.Get(111)), null, new System.EventHandler(this.menu_ShowSelectLanguage));
            menuAdditional.DropDownItems.Add("-");
            menuAdditional.DropDownItems.Add(System.Convert.ToString(dict.Get(39)), null, new System.EventHandler(this.menu_ShowConfiguration));

            // ---------------------- HELP
            ToolStripMenuItem menuHelp = new ToolStripMenuItem(System.Convert.ToString(dict.Get(40)));
            menuHelp.DropDownItems.Add(System.Convert.ToString(dict.Get(41)), null, new System.EventHandler(this.menu_ShowManualEn));
            menuHelp.DropDownItems.Add(System.Convert.ToString(dict.Get(42)), null, new System.EventHandler(this.menu_ShowManualDe));
            menuHelp.DropDownItems.Add("-");
            menuHelp.DropDownItems.Add(System.Convert.ToString(dict.Get(294)), null, new System.EventHandler(this.menu_ShowFirmwareAndSpeakerDatabase));
            menuHelp.DropDownItems.Add("-");
            menuHelp.DropDownItems.Add(System.Convert.ToString(dict.Get(44)), null, new System.EventHandler(this.menu_ShowAbout));

            // ---------------------- MENU
            menu.Items.Add(menuFile);
            menu.Items.Add(menuView);
            menu.Items.Add(menuDevice);
            menu.Items.Add(menuGroup);
            menu.Items.Add(menuWindow);
            menu.Items.Add(menuAdditional);
            menu.Items.Add(menuHelp);

            if (DeviceXmlResources.DEVMODE)
            {
                ToolStripMenuItem devmodeMenuItem = new ToolStripMenuItem("OPEN DEVMODE XMLPATH");
                devmodeMenuItem.Font = new Font(devmodeMenuItem.Font, System.Drawing.FontStyle.Bold);
                devmodeMenuItem.ForeColor = Color.Red;
                devmodeMenuItem.Click += new EventHandler(MenuDevMode_Click);
                menu.Items.Add(devmodeMenuItem);
            }
        }

        /// <summary>
        /// Opens the dev mode XML path with the shell.
        /// </summary>
        private void MenuDevMode_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(DeviceXmlResources.GetDevModePath());
        }

        /// <summary>
        /// Builds the status bar: communication switch, network status, scan button, device online
        /// and hardware counters, a hidden warning button shown on address collisions, and the
        /// famsa label only when remote copy is enabled.
        /// </summary>
        private void initStatus()
        {
            // default padding
            Padding padding = new Padding(0, 2, 20, 0);

            // --- NET BUTTON
            netSwitch = new ToolStripButton(System.Convert.ToString(dict.Get(52)));
            netSwitch.BackColor = CalteZaColor.Green;
            netSwitch.Click += new EventHandler(netSwitch_Click);

            // --- CALDERIX-NET

            netStat = new ToolStripButton("Calderix-Net");
            netStat.Click += new EventHandler(netStat_Click);
            netStat.Margin = padding;

            // SCAN BUTTON
            ToolStripButton scanButton = new ToolStripButton(System.Convert.ToString(dict.Get(17)));
            scanButton.Click += new EventHandler(this.menu_ScanDevice);
            scanButton.Margin = padding;
            scanButton.BackColor = CalteZaColor.Blue;

            // --- COM-Status

            deviceOnlineStatus = new ToolStripButton(System.Convert.ToString(dict.Get(54)));
            deviceOnlineStatus.BackColor = CalteZaColor.Green;
            deviceOnlineStatus.Margin = padding;
            deviceOnlineStatus.Click += new EventHandler(showDeviceList_Click);

            // --- Device-Status
            deviceHardwareStatus = new ToolStripButton(System.Convert.ToString(dict.Get(55)));
            deviceHardwareStatus.BackColor = CalteZaColor.Green;
            deviceHardwareStatus.Margin = padding;
            deviceHardwareStatus.Click += new EventHandler(showDeviceList_Click);

            //Warning
            warningStatus = new ToolStripButton("");
            warningStatus.Visible = false;
            warningStatus.BackColor = CalteZaColor.Red;
            warningStatus.Margin = padding;
            warningStatus.Click += new EventHandler(warningStatus_Click);

            status.Items.Add(netSwitch);
            status.Items.Add(netStat);
            status.Items.Add(scanButton);
            status.Items.Add(deviceOnlineStatus);
            status.Items.Add(deviceHardwareStatus);
            status.Items.Add(warningStatus);

            if (remoteCopyFamsa)
            {
                famsaStatus = new ToolStripStatusLabel("");
                status.Items.Add(famsaStatus);
            }
        }

        /// <summary>
        /// One button per view form; each button's Name equals the form's Name, which
        /// toolStripButton_Click and updateToolBar rely on. Image indexes follow the key order set
        /// on icons, e.g. index 5 is device_list.ico and index 0 is devices.ico.
        /// </summary>
        private void initToolBar()
        {
            ToolStripButton deviceListButton = new ToolStripButton();
            deviceListButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            deviceListButton.Image = icons.Images[5];
            deviceListButton.Text = System.Convert.ToString(dict.Get(8));
            deviceListButton.Name = "DeviceList";
            deviceListButton.Click += new EventHandler(toolStripButton_Click);
            toolStrip.Items.Add(deviceListButton);

            deviceListButton = new ToolStripButton();
            deviceListButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            deviceListButton.Image = icons.Images[0];
            deviceListButton.Text = System.Convert.ToString(dict.Get(45));
            deviceListButton.Name = "Devices";
            deviceListButton.Click += new EventHandler(toolStripButton_Click);
            toolStrip.Items.Add(deviceListButton);

            deviceListButton = new ToolStripButton();
            deviceListButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            deviceListButton.Image = icons.Images[6];
            deviceListButton.Text = System.Convert.ToString(dict.Get(306));
            deviceListButton.Name = "Inputs";
            deviceListButton.Click += new EventHandler(toolStripButton_Click);
            toolStrip.Items.Add(deviceListButton);

            deviceListButton = new ToolStripButton();
            deviceListButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            deviceListButton.Image = icons.Images[4];
            deviceListButton.Text = System.Convert.ToString(dict.Get(46));
            deviceListButton.Name = "Channels";
            deviceListButton.Click += new EventHandler(toolStripButton_Click);
            toolStrip.Items.Add(deviceListButton);

            deviceListButton = new ToolStripButton();
            deviceListButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            deviceListButton.Image = icons.Images[1];
            deviceListButton.Text = System.Convert.ToString(dict.Get(47));
            deviceListButton.Name = "Speaker";
            deviceListButton.Click += new EventHandler(toolStripButton_Click);
            toolStrip.Items.Add(deviceListButton);

            deviceListButton = new ToolStripButton();
            deviceListButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            deviceListButton.Image = icons.Images[2];
            deviceListButton.Text = System.Convert.ToString(dict.Get(48));
            deviceListButton.Name = "Groups";
            deviceListButton.Click += new EventHandler(toolStripButton_Click);
            toolStrip.Items.Add(deviceListButton);

            deviceListButton = new ToolStripButton();
            deviceListButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            deviceListButton.Image = icons.Images[3];
            deviceListButton.Text = System.Convert.ToString(dict.Get(49));
            deviceListButton.Name = "Focus";
            deviceListButton.Click += new EventHandler(toolStripButton_Click);
            toolStrip.Items.Add(deviceListButton);
        }

        /// <summary>
        /// Starts the TCP server only when remote copy is enabled; received data replace the copy
        /// buffer and status updates go to the famsa label created in initStatus.
        /// </summary>
        private void initRemoteCopyFamsa()
        {
            if (remoteCopyFamsa)
            {
                TcpServer server = new TcpServer();
                server.NewData += new TcpServerEventHandler(server_NewData);
                server.NewStatus += new TcpServerStatusEventHandler(server_NewStatus);
                server.Start();
                famsaStatus.Text = "FAMSA ENABLED";
            }
        }

        /// <summary>
        /// Adds the three strips and sets the menu as the form's main menu inside one layout
        /// suspension.
        /// </summary>
        private void initMainWindowLayout()
        {
            this.SuspendLayout();
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menu);
            this.Controls.Add(this.status);
            MainMenuStrip = this.menu;
            this.ResumeLayout();
        }

        /// <summary>
        /// Fixed separators make copy XML numbers parse the same whatever the system culture.
        /// </summary>
        private void initProvider()
        {
            // NumberFormat
            provider.NumberDecimalSeparator = ".";
            provider.PositiveSign = "+";
            provider.NegativeSign = "-";
        }

        /// <summary>
        /// Subscribes to every com event before opening, so events raised during or right after
        /// Open reach their handlers.
        /// </summary>
        private void initCom()
        {
            if (com != null)
            {
                com.Notification += new NotificationEventHandler(com_Notification);
                com.ComStatusUpdate += new EventHandler(com_ComStatusChanged);
                com.DeviceStatusChanged += new EventHandler(com_DeviceStatusChanged);
                com.DataReceived += new Calderix.Communication.DataReceivedEventHandler(com_DataReceived);
                com.Collision += new CollisionEventHandler(com_Collision);
                com.Open();
            }
        }

        /// <summary>
        /// With an ini file, restores each view form, then restores the last active one again and
        /// brings it forward. Without one, the device view opens maximized. When the focus form
        /// exists and none of the focus, group, speaker and device views ends up visible, the
        /// device view is shown maximized as well.
        /// </summary>
        private void initMdiLocations()
        {
            if (System.IO.File.Exists(iniFileName))
            {
                loadMdiLocations(formFocusLine);
                loadMdiLocations(formGroupView);
                loadMdiLocations(formSpeakerView);
                loadMdiLocations(formChannelView);
                loadMdiLocations(formInputsView);
                loadMdiLocations(formDeviceList);
                loadMdiLocations(formDeviceView);
                MdiForm f = getFormFromName(inifile.Read("GUI", "window"));
                if (f != null)
                {
                    loadMdiLocations(f);
                    f.BringToFront();
                }
            }
            else
            {
                this.formDeviceView.Show();
                this.formDeviceView.WindowState = FormWindowState.Maximized;
            }

            if (formFocusLine != null)
            {
                if (!this.formFocusLine.Visible && !this.formGroupView.Visible && !this.formSpeakerView.Visible && !this.formDeviceView.Visible)
                {
                    this.formDeviceView.Show();
                    this.formDeviceView.WindowState = FormWindowState.Maximized;
                }
            }
        }

        /// <summary>
        /// Writes one ini section per form, named by its lowercase Name, e.g. "devices". A
        /// maximized form stores RestoreBounds so its normal size survives; the state is stored as
        /// the integer window state and undock as 1 when the form has no MDI parent.
        /// </summary>
        private void saveMdiLocations(MdiForm form)
        {
            if (form != null)
            {
                string section = form.Name.ToLower();
                int visible = 0;
                if (form.Visible)
                    visible = 1;
                int undock = 0;
                if (form.MdiParent == null)
                    undock = 1;

                if (form.WindowState == FormWindowState.Maximized)
                {
                    inifile.Write(section, "top", form.RestoreBounds.Top.ToString());
                    inifile.Write(section, "left", form.RestoreBounds.Left.ToString());
                    inifile.Write(section, "width", form.RestoreBounds.Width.ToString());
                    inifile.Write(section, "height", form.RestoreBounds.Height.ToString());
                    inifile.Write(section, "state", ((int)form.WindowState).ToString());
                    inifile.Write(section, "visible", visible.ToString());
                    inifile.Write(section, "undock", undock.ToString());
                }
                else
                {
                    inifile.Write(section, "top", form.Top.ToString());
                    inifile.Write(section, "left", form.Left.ToString());
                    inifile.Write(section, "width", form.Width.ToString());
                    inifile.Write(section, "height", form.Height.ToString());
                    inifile.Write(section, "state", ((int)form.WindowState).ToString());
                    inifile.Write(section, "visible", visible.ToString());
                    inifile.Write(section, "undock", undock.ToString());
                }
            }
        }

        #endregion


        #region WarningStatus

        private void warningStatus_Click(object sender, EventArgs e)
        {
            warningStatus.Visible = false;
            warningStatus.Text = "";
        }

        #endregion

        #region Load and save MDI Layouts

        /// <summary>
        /// Restores a form from its ini section. A docked form takes the stored geometry only if
        /// top is within the main window height, left within its width, width at least 100 and
        /// height at least 20. Example: a stored width of 80 keeps the form's current bounds but
        /// still applies visibility and state. Undocked forms skip the check and are detached
        /// first, so the stored position applies to a top-level window.
        /// </summary>
        private void loadMdiLocations(MdiForm form)
        {
            if (form != null)
            {
                string section = form.Name.ToLower();
                int undock = inifile.ReadInt(section, "undock");
                int visible = inifile.ReadInt(section, "visible");
                int top = inifile.ReadInt(section, "top");
                int left = inifile.ReadInt(section, "left");
                int width = inifile.ReadInt(section, "width");
                int height = inifile.ReadInt(section, "height");
                FormWindowState windowState = FormWindowState.Normal;
                bool geometryOK = true;
                try
                {
                    windowState = (FormWindowState)inifile.ReadInt(section, "state");
                }
                catch
                {
                    windowState = FormWindowState.Normal;
                }

                if (undock == 0)
                {
                    if (top > this.Height)
                        geometryOK = false;
                    if (left > this.Width)
                        geometryOK = false;
                    if (width < 100)
                        geometryOK = false;
                    if (height < 20)
                        geometryOK = false;
                }
                if (undock == 1)
                {
                    form.MdiParent = null;
                    form.WindowState = FormWindowState.Normal;
                }
                if (visible == 1)
                    form.Visible = true;
                else
                    form.Visible = false;
                if (geometryOK)
                {
                    form.Top = top;
                    form.Left = left;
                    form.Width = width;
                    form.Height = height;
                }
                // The state is applied after the bounds, so a maximized form keeps the stored
                // bounds as its restore size.
                form.WindowState = windowState;
            }
        }

        #endregion


        #region COPY SpeakerDatabase

        /// <summary>
        /// Copies the speaker database shipped next to the executable into the local application
        /// data folder when the copy there is missing, unreadable, or has a lower version than the
        /// shipped one. If the shipped file cannot be read while a copy exists, nothing is copied.
        /// </summary>
        private void copySpeakerDatabase()
        {
            string fileName = "speaker.dat";

            string targetDir = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                                + Path.DirectorySeparatorChar + COMPANY_NAME +
                                Path.DirectorySeparatorChar + "Speaker" + Path.DirectorySeparatorChar;
            string target = targetDir + fileName;
            string source = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + Path.DirectorySeparatorChar + "Speaker" + Path.DirectorySeparatorChar + "speaker.dat";


            bool copyFile = false;
            if (System.IO.File.Exists(target))
            {
                try
                {
                    SpeakerDatabase sdSource = new SpeakerDatabase(source);
                    try
                    {
                        SpeakerDatabase sdTarget = new SpeakerDatabase(target);
                        if (sdTarget.Version < sdSource.Version)
                            copyFile = true;
                    }
                    catch
                    {
                        copyFile = true;
                    }
                }
                catch
                {
                }
            }
            else
            {
                try
                {
                    Directory.CreateDirectory(targetDir);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message);
                }
                copyFile = true;
            }

            if (copyFile)
            {
                try
                {
                    System.IO.File.Copy(source, target, true);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        #endregion


        #region Doc

        /// <summary>
        /// Opens a file next to the executable with its associated program. Native error 2 (file
        /// not found) and 1155 get their own dictionary messages; other errors show the exception
        /// text.
        /// </summary>
        private void showPDF(string fileName)
        {

            // show manual/handbook etc.
            try
            {
                System.Diagnostics.Process.Start(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\" + fileName);

            }
            catch (System.ComponentModel.Win32Exception wfx)
            {
                int err = wfx.NativeErrorCode;
                if (err == 2)
                {
                    System.Windows.Forms.MessageBox.Show(dict.Get(68), dict.Get(60));
                }
                else if (err == 1155)
                {
                    // no Program for foo.pdf
                    System.Windows.Forms.MessageBox.Show(dict.Get(67), dict.Get(60));
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(wfx.Message, dict.Get(60));
                }
                return;
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message, dict.Get(60));
                return;
            }
        }

        #endregion


        #region Helpers

        private void formLoadIcon(Form form, string filename)
        {
            System.IO.Stream stream;
            try
            {
                Assembly assembly = Assembly.GetEntryAssembly();
                // Icons are embedded resources named "CalveZa.Resources." plus the file name. Any
                // failure leaves the form's current icon.
                stream = assembly.GetManifestResourceStream("CalveZa.Resources." + filename);
                form.Icon = new Icon(stream);
            }
            catch
            {
            }
        }

        #endregion



        #endregion FUNCTIONS
    }
}
