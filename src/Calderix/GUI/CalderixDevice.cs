/*
 * Builds one device's windows and its list of DataType values from a device XML description, then
 * keeps those values in step with the hardware through CalderixCom. The constructor runs readXml,
 * which walks the elements in order and hands each one to a handler. The handlers share parse-time
 * state such as currentWidget, currentData, the open function block and readingInputSection, so
 * the order of elements in the XML decides what binds to what. Data tags create DataType objects
 * through the dataAdd methods and collect them in data, and the controls that follow bind to the
 * group held in currentData. After parsing, com_DataReceived loads device replies into the
 * matching entries, while a background send loop transmits every entry whose Changed flag is set.
 * Public methods for presets, speaker presets and visibility let other windows drive the device,
 * and PrepareToRemove stops both directions before the lists are cleared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Calderix.Communication;
using Calderix.Communication.Types;
using System.Threading;
using System.Globalization;
using System.IO;
using System.Xml;
using Calderix.Remote;
using System.Windows.Forms;
using Calderix.Communication.Commands;

namespace Calderix.GUI
{
    /// <summary>
    /// Holds all state for a single device address: the DataType list that mirrors the device's
    /// values, the windows that edit them, and the thread that sends changes. readXml is called
    /// only from the constructor and from the include handler it triggers, so the XML is parsed
    /// once, during construction.
    /// </summary>
    public sealed class CalderixDevice
    {
        // channel and input values start at 1

        List<DataType> data = new List<DataType>();
        /// <summary>
        /// Subset of data that the send loop sends once, in list order, with com.Send(d, 1, 0)
        /// before its main loop starts. Every entry here is also in data, so it can be sent again
        /// later whenever its Changed flag is set.
        /// </summary>
        List<DataType> statusData = new List<DataType>();

        /// <summary>
        /// This device's entry in the program-wide status. The constructor takes deviceAddr from
        /// it. The parser writes the name, minimum firmware, lock status and controls into it, and
        /// both send loops read its status id through the Status property before sending.
        /// </summary>
        Communication.ComDeviceStatus status;

        /// <summary>
        /// Default label until a name attribute on the device tag replaces it. When the device tag
        /// ends, its value becomes the starting name of the DeviceAlias, which widget titles then
        /// use.
        /// </summary>
        string deviceName = "Calderix Device";
        /// <summary>
        /// Address of this device on the bus. It is set before parsing and passed to every
        /// DataType, and com_DataReceived compares it with each reply so that only this device's
        /// data is loaded.
        /// </summary>
        int deviceAddr;

        /// <summary>
        /// Screen position given to the constructor. It is applied only to the widget whose type is
        /// main; every other window keeps its own position handling.
        /// </summary>
        int createPositionX;
        int createPositionY;

        /// <summary>
        /// Null until a widget tag with type main is read. Without one the device cannot be shown:
        /// Visible returns false and ignores any assignment.
        /// </summary>
        GuiWidget mainWidget = null;

        /// <summary>
        /// Every window of the device, main window included, in XML order. Hiding and position
        /// reset walk this list, and after parsing each widget receives the output channel names
        /// and the alias.
        /// </summary>
        List<GuiWidget> widgets;
        /// <summary>
        /// Created by the first Controls data tag and shared with status through AddControls. It
        /// stays null for a device XML without a Controls tag.
        /// </summary>
        Calderix.Communication.Types.Controls controls;

        /// <summary>
        /// ChannelName entries for output channels only, in creation order. GetChannelName, channel
        /// switches and every widget read it. Input names made by a channel 0 tag inside an inputs
        /// section are not added here.
        /// </summary>
        List<ChannelName> outputChannelNameList = new List<ChannelName>();


        /// <summary>
        /// Maps a window name from a function tag to the toggle or status toggle that opens that
        /// window. A name can appear once. A widget whose name is already a key gets that element
        /// as its view/hide toggle.
        /// </summary>
        Dictionary<string, GuiElementBase> functionTable = new Dictionary<string, GuiElementBase>();
        /// <summary>
        /// Status toggles of window functions, in the order they were built. Every later data group
        /// is offered to each of them, and each takes only the types that match its FunctionType.
        /// </summary>
        List<GuiStatusToggle> functionStatusToggles = new List<GuiStatusToggle>();

        Dict dict;
        CalderixCom com;
        /// <summary>
        /// Input and output counts from the device tag. Channel 0 data tags create one entry per
        /// input or output. Graphs, widgets and link switches also receive outputs. Both stay 0
        /// when the attributes are missing, and loops over them then add nothing.
        /// </summary>
        int inputs;
        int outputs;
        /// <summary>
        /// Created by the first Signals data tag; later Signals tags reuse the same object.
        /// </summary>
        Signals signals;
        /// <summary>
        /// First signal index of the inputs, passed to Signals. A missing or zero attribute is
        /// replaced by outputs when the device tag ends.
        /// </summary>
        int inputSignalIndex;
        /// <summary>
        /// Offset added to an input channel in decimal addressing. As with inputSignalIndex, zero
        /// means it follows outputs.
        /// </summary>
        int inputChannelIndex;
        /// <summary>
        /// Parsed from the class attribute as hex. Only the value 0xc00 is tested in this class,
        /// where it turns off window overlap.
        /// </summary>
        int deviceClass;
        /// <summary>
        /// Number of focus speakers from the focus attribute. Above zero it marks the device as a
        /// line focus device and sets how many FocusDelay and FocusGainLine entries are built.
        /// </summary>
        int numFocusSpeaker;
        /// <summary>
        /// True between a ledbar start tag and its end tag, but only when the ledbar sits inside a
        /// widget. While it is set, img elements become LED images instead of status toggle images.
        /// </summary>
        bool ledBar;
        /// <summary>
        /// Stays 4 unless the device tag has a stack_max attribute.
        /// </summary>
        int stackMax = 4;

        /// <summary>
        /// Images of the ledbar being read, in XML order. It is null outside a ledbar, so a ledbar
        /// end tag without a start does nothing.
        /// </summary>
        List<GuiLedBarImage> imgList;
        /// <summary>
        /// Background of the ledbar being read. It is cleared as soon as the bar is built.
        /// </summary>
        Image ledbar_background;
        /// <summary>
        /// Position stored at a ledbar or statustoggle start tag and used at its end tag, where the
        /// element is built. Both element kinds share these fields, so the two must not be nested
        /// in each other.
        /// </summary>
        int next_x, next_y;
        /// <summary>
        /// Signal index from the ledbar start tag, passed to GuiLedBar at the end tag. A later
        /// ledbar without signal_index reuses the previous value.
        /// </summary>
        int next_signal_index;
        /// <summary>
        /// Caption for the next status toggle. It is cleared after each toggle is built, so a
        /// caption does not carry over to the next one.
        /// </summary>
        string next_text = "";
        /// <summary>
        /// Sums readback progress over data. Its NewData handler is attached in the constructor and
        /// forwards the total into status.
        /// </summary>
        CalveZa.ReadbackStatus readbackStatus = new CalveZa.ReadbackStatus();

        /// <summary>
        /// False unless the device tag has addr_mode set to dec. It chooses between numbered and
        /// bit-per-channel addresses in getDspAddrMsb.
        /// </summary>
        bool decimalChannelAddressing;

        /// <summary>
        /// Window name of the open function tag, or null outside one. While it is set, every toggle
        /// becomes a WindowFunction toggle and is registered in functionTable under this name.
        /// </summary>
        string currentWindowFunction;

        /// <summary>
        /// Number format used for every float and double attribute. initProvider fixes its
        /// separator so that parsing does not depend on the user's culture.
        /// </summary>
        NumberFormatInfo provider = new NumberFormatInfo();

        /// <summary>
        /// State images of the status toggle being read, keyed by the status attribute. It is null
        /// outside a statustoggle tag and reset to null once the toggle is built.
        /// </summary>
        Dictionary<int, StatusToggleState> statusImgList;

        /// <summary>
        /// True between an inputs start tag and its end tag. It switches channel 0 data tags to
        /// inputs and shifts decimal addresses, so it must match the section being parsed.
        /// </summary>
        bool readingInputSection;
        string currentLayout;
        /// <summary>
        /// Checked once per pass of the send loop. PrepareToRemove clears it so the loop can end.
        /// </summary>
        bool run = true;
        /// <summary>
        /// Null until StartSendLoop runs. Once it is set, a second call does not start another
        /// thread.
        /// </summary>
        Thread sendLoopThread;

        /// <summary>
        /// Which list the open function tag belongs to. Buttons read it to decide which dialog
        /// their click opens.
        /// </summary>
        enum DeviceGuiFunctionType
        {
            None,
            SpeakerList,
            PresetList,
            AmplifierList
        };

        /// <summary>
        /// Status type of the open function tag. A statustoggle end tag passes it to the new
        /// toggle, and the toggle's type then decides which later data it binds.
        /// </summary>
        FunctionStatusType currentFunctionStatusType;
        DeviceGuiFunctionType currentFunctionType = DeviceGuiFunctionType.None;

        int firstChannel;               // first and last channel for speaker and amplifier
        int lastChannel;                // presets
        /// <summary>
        /// Copies of firstChannel and lastChannel, taken when a SpeakerList function is read. Later
        /// function tags can change firstChannel and lastChannel without moving the speaker range.
        /// </summary>
        int firstSpeakerChannel;
        int lastSpeakerChannel;
        /// <summary>
        /// The same for AmplifierList. showAmplifierWindow sends presets only for this range.
        /// </summary>
        int firstAmpChannel;
        int lastAmpChannel;
        /// <summary>
        /// From the link attribute of a SpeakerList function. Together with the link data and the
        /// locked flag, it decides whether showSpeakerWindow opens one dialog for all speaker
        /// channels.
        /// </summary>
        bool linkedSpeakerPresets;
        bool linkedSpeakerPresetsLocked;
        /// <summary>
        /// Number of speaker preset slots. It is 0 until a SpeakerList function is read.
        /// </summary>
        int speakerPresetCount;

        /// <summary>
        /// Null until a remote tag is read, and each remote tag replaces it. It contains only
        /// switches that have an id, a contact and a signal.
        /// </summary>
        public List<RemoteSwitch> RemoteSwitchList;

        /// <summary>
        /// Toggle of the link tag being read, or null. Data groups declared before the closing link
        /// tag are connected to this button as well.
        /// </summary>
        GuiToggleButton currentLinkButton;

        /// <summary>
        /// Entries from the last Preset data tag. SavePreset, LoadPreset and the preset readback
        /// handler go through these. Both stay null when the XML has no Preset tag.
        /// </summary>
        CurrentPresetName currentPresetName;
        CurrentPreset currentPreset;

        /// <summary>
        /// Group opened by a linkgroup tag and filled by the link switches inside it. It is moved
        /// into linkGroup at the closing tag.
        /// </summary>
        LinkGroup currentLinkGroup;
        LinkGroup linkGroup;

        /// <summary>
        /// From the stackid attribute; 0 when missing.
        /// </summary>
        int stackId;

        /// <summary>
        /// Set when a BittnerAmpStatus data tag is read. StartSendLoop then runs sendLoopBittner
        /// instead of sendLoop.
        /// </summary>
        bool bittner;
        BittnerStandby bittnerStandby;
        BittnerAmpStatus bittnerStatus;

        /// <summary>
        /// True when the focus attribute is above zero.
        /// </summary>
        bool isLineFocusDevice;
        /// <summary>
        /// idChange and ipConfig are set only when the matching device attribute reads true in any
        /// letter case; any other value leaves them false.
        /// </summary>
        bool idChange;
        bool ipConfig;
        /// <summary>
        /// Set by any remote tag, even one in which no switch is valid.
        /// </summary>
        bool remoteConfig;

        /// <summary>
        /// Created when the device tag ends, with deviceName as its starting name. Widgets use its
        /// Name for their title, and it is queued for readback from the device.
        /// </summary>
        DeviceAlias deviceAlias;
        /// <summary>
        /// Two-channel link data, created by the first link tag and shared by all link and
        /// channellink toggles. Null means the XML had no link tag.
        /// </summary>
        Link link2ch;


        /// <summary>
        /// Exposes the status passed to the constructor. The send loops go through this property
        /// when they check the status id.
        /// </summary>
        public Communication.ComDeviceStatus Status
        {
            get { return status; }
        }

        public bool Classic2ChannelLinkMode
        {
            // True once any link tag has been read.
            get { return (link2ch != null); }
        }

        /// <summary>
        /// Maps a 1-based channel to the DSP address MSB. The result depends on
        /// readingInputSection, so it must be called while the matching XML section is being
        /// parsed.
        /// </summary>
        int getDspAddrMsb(int channel)
        {
            // In decimal mode an input channel is offset by inputChannelIndex. With 4 outputs and
            // the default index, input 2 addresses 6, while output 2 stays at 2.
            if (decimalChannelAddressing)
            {
                if (readingInputSection)
                {
                    return inputChannelIndex + channel;
                }
                else
                {
                    return channel;
                }
            }
            else
            {
                // Binary channel addressing gives each channel one bit, so channel 1 maps to 1,
                // channel 3 to 4 and channel 8 to 128. Channel 0 gives 0 after the int cast, and
                // channel 32 or above no longer fits a single int bit.
                return (int)(Math.Pow(2, (channel - 1)));
            }
        }

        /// <summary>
        /// Returns the live list, not a copy. The send thread and the receive handler iterate this
        /// same list.
        /// </summary>
        public List<DataType> Data
        {
            get
            {
                return data;
            }
        }

        /// <summary>
        /// Live list of windows. PrepareToRemove and a failed load leave it empty.
        /// </summary>
        public List<GuiWidget> Widgets
        {
            get
            {
                return widgets;
            }
        }

        /// <summary>
        /// Returns the last matching name, or "n/a" when no output channel has that number.
        /// </summary>
        public string GetChannelName(int channel)
        {
            string ret = "n/a";
            foreach (ChannelName cn in outputChannelNameList)
            {
                if (cn.Channel == channel)
                {
                    ret = cn.Name;
                }
            }
            return ret;
        }

        List<DataType> currentData;             // current data types - within a single <data> tag  
        GuiWidget currentWidget;                // current widget - within a single <widget> tag

        /// <summary>
        /// Set once, by the first device tag. Until then readXml skips every element except device,
        /// so any content before the device tag is lost.
        /// </summary>
        bool deviceTag = false;

        /// <summary>
        /// Sets only the number of the CurrentPreset from the last Preset data tag. Nothing is sent
        /// here, and without a Preset tag the call has no effect.
        /// </summary>
        public void LoadPreset(int number)
        {
            if (currentPreset != null)
            {
                currentPreset.Nr = number;
            }
        }

        /// <summary>
        /// Copied from first_channel when the SpeakerList function is read; 0 if the XML has no
        /// SpeakerList.
        /// </summary>
        public int FirstSpeakerChannel
        {
            get { return firstSpeakerChannel; }
        }

        public int LastSpeakerChannel
        {
            get { return lastSpeakerChannel; }
        }

        /// <summary>
        /// Creates 100 preset names, numbered from 1, each waiting for readback. Each call appends
        /// another 100.
        /// </summary>
        void createPresetList()
        {
            for (int i = 1; i <= 100; i++)
            {
                // Every entry starts with the text dict.Get(193) as its name until the device
                // answers the readback.
                PresetName p = new PresetName(deviceAddr, i, dict.Get(193));
                p.Readback = true;
                data.Add(p);
            }
        }

        /// <summary>
        /// The speaker list remembers the channel range from the function tag. The first_channel
        /// and last_channel attributes must therefore come before this call, in the same tag.
        /// </summary>
        void createSpeakerList(int count)
        {
            // A second SpeakerList function overwrites the count and the range but keeps the names
            // already created, so data then holds both sets.
            speakerPresetCount = count;

            firstSpeakerChannel = firstChannel;
            lastSpeakerChannel = lastChannel;

            // Entries are numbered from 1 to count. A count of 0 or less adds none.
            for (int i = 1; i <= count; i++)
            {
                SpeakerPresetName p = new SpeakerPresetName(deviceAddr, i, dict.Get(193));
                p.Readback = true;
                data.Add(p);
            }
        }

        public int SpeakerPresetCount
        {
            get { return speakerPresetCount; }
        }

        /// <summary>
        /// Works like createSpeakerList, but stores the range in the amplifier fields used by
        /// showAmplifierWindow and its LoadAmplifierWindow. No count is kept.
        /// </summary>
        void createAmplifierList(int count)
        {
            firstAmpChannel = firstChannel;
            lastAmpChannel = lastChannel;

            for (int i = 1; i <= count; i++)
            {
                AmplifierPreset p = new AmplifierPreset(deviceAddr, i, dict.Get(193));
                p.Readback = true;
                data.Add(p);
            }
        }

        /// <summary>
        /// Linear search that returns the first CurrentSpeakerPresetName for the channel, or null
        /// when dataAddSpeaker made none for that channel.
        /// </summary>
        public CurrentSpeakerPresetName GetCurrentSpeakerPresetName(int channel)
        {
            foreach (DataType d in data)
            {
                if (d is CurrentSpeakerPresetName && d.Channel == channel)
                {
                    return (CurrentSpeakerPresetName)d;
                }
            }
            return null;
        }

        public CurrentPresetName CurrentPresetName
        {
            get { return currentPresetName; }
        }

        public LinkGroup LinkGroup
        {
            get { return linkGroup; }
        }

        /// <summary>
        /// Reports ready only when no speaker preset name is still waiting for readback. With no
        /// speaker list at all it returns true.
        /// </summary>
        public bool SpeakerPresetNamesReady
        {
            get
            {
                foreach (DataType dt in data)
                {
                    if (dt is SpeakerPresetName)
                    {
                        if (dt.Readback == true)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// ReadbackStatus.Calculate walks the whole data list. com_DataReceived calls this after
        /// every reply for this device, so it runs on the communication thread.
        /// </summary>
        public void UpdateReadbackStatus()
        {
            ReadbackStatus.Calculate(data);
        }

        /// <summary>
        /// Copies the total readback value into status each time readbackStatus raises NewData, on
        /// whatever thread raised it.
        /// </summary>
        void readbackStatus_NewData(object sender, EventArgs e)
        {
            status.SetDeviceReadbackStatus(ReadbackStatus.GetTotalValue());
        }

        /// <summary>
        /// Keeps the alias in status equal to the DeviceAlias value whenever that data type reports
        /// new data, such as after a readback reply.
        /// </summary>
        void deviceAlias_NewData(object sender, EventArgs e)
        {
            status.SetDeviceAlias(deviceAlias.Name);
        }

        public int StackMax
        {
            get { return stackMax; }
        }

        public int StackId
        {
            get { return stackId; }
        }

        public BittnerAmpStatus BittnerStatus
        {
            get { return bittnerStatus; }
        }

        public bool IsLineFocusDevice
        {
            get { return isLineFocusDevice; }
        }

        public bool IdChange
        {
            get { return idChange; }
        }

        public bool IpConfig
        {
            get { return ipConfig; }
        }

        public bool RemoteConfig
        {
            get { return remoteConfig; }
        }

        public DeviceAlias Alias
        {
            get { return deviceAlias; }
        }

        /// <summary>
        /// Raised by currentPreset_StartDataTypesReadback before the readback of device values
        /// begins.
        /// </summary>
        public event EventHandler LoadingPreset;

        public CalveZa.ReadbackStatus ReadbackStatus
        {
            get { return readbackStatus; }
        }

        public Calderix.Communication.Types.Controls Controls
        {
            get { return controls; }
        }

        /// <summary>
        /// dataAddChannelName adds this count to input channel numbers, which places input names
        /// after the output names.
        /// </summary>
        public int NumOutputs
        {
            get
            {
                return outputs;
            }
        }

        /// <summary>
        /// Hiding hides all sub-windows first. Showing shows only the main window, and sub-windows
        /// stay hidden until opened again.
        /// </summary>
        public bool Visible
        {
            get
            {
                return (mainWidget != null) && mainWidget.Visible;
            }
            set
            {
                if (mainWidget != null)
                {
                    if (!value)
                    {
                        foreach (GuiWidget w in widgets)
                        {
                            w.Visible = false;
                        }
                    }
                    mainWidget.Visible = value;
                }
            }
        }

        /// <summary>
        /// Any exception while parsing clears data and widgets and shows a message box. The object
        /// still exists but has no widgets, and the receive handler and send loop are never
        /// attached.
        /// </summary>
        public CalderixDevice(XmlTextReader xml, CalderixCom com, Communication.ComDeviceStatus status, int x, int y, bool startSending, Dict dict)
        {
            // dict is stored first because the data and widget handlers take texts from it during
            // parsing.
            this.dict = dict;
            this.status = status;
            // Must run before readXml, which parses decimal attributes with provider.
            initProvider();
            this.com = com;
            createPositionX = x;
            createPositionY = y;
            // Created before parsing so that widget handlers can add to it. It is cleared again if
            // parsing fails.
            widgets = new List<GuiWidget>();
            // One GfxLoader supplies every image, including those of included templates, which
            // receive the same object.
            GfxLoader skin = new GfxLoader();
            currentData = null;
            // Must be set before readXml, because every data type and widget built during parsing
            // takes deviceAddr.
            deviceAddr = status.DeviceAddr;
            // The handler is attached before parsing, so readback status changes raised while data
            // types are built already reach the status object.
            readbackStatus.NewData += new EventHandler(readbackStatus_NewData);
            try
            {
                // Parsing stops at the first exception, and everything built up to that point is
                // discarded in the catch below.
                readXml(xml, skin);
                // Channel names and the alias are handed to widgets only after the whole XML is
                // read, because channel names can be declared after the widgets that show them.
                foreach (GuiWidget widget in widgets)
                {
                    widget.AddOutputChannelNameList(outputChannelNameList);
                    widget.ConnectDeviceInfo(deviceAlias);
                }

                // Replies are subscribed only after parsing, so com_DataReceived never walks a
                // half-built data list.
                com.DataReceived += new DataReceivedEventHandler(com_DataReceived);

                // With startSending false, StartSendLoop must be called later, or changes never
                // reach the device.
                if (startSending)
                {
                    StartSendLoop();
                }
            }
            catch (Exception e)
            {
                data.Clear();
                widgets.Clear();
                // XML syntax errors also show SourceUri, which names the file or template that
                // failed. Other errors, such as a failed Convert call in a handler, show only
                // their message.
                if (e is System.Xml.XmlException)
                {
                    System.Xml.XmlException ex = (System.Xml.XmlException)e;
                    MessageBox.Show(ex.Message + "\n\nBase: " + ex.SourceUri, "Error loading device! ");
                }
                else
                {
                    MessageBox.Show(e.Message, "Error loading device! ");
                }
            }
        }

        /// <summary>
        /// Each data type goes into currentData, the group the next controls bind to, and once into
        /// the device-wide list. An object passed twice still appears only once in data, because
        /// Contains compares references unless DataType overrides Equals.
        /// </summary>
        void addData(DataType d, bool multichannel)
        {
            if (d != null)
            {
                // Per-channel copies made for channel 0 ("all channels") pass true here, so they
                // can be edited only while their channel is active.
                d.SetEditOnlyIfChannelActive(multichannel);
                currentData.Add(d);
                if (!data.Contains(d))
                {
                    data.Add(d);
                }
            }
        }

        void addData(DataType d)
        {
            // The plain overload leaves the entry editable whichever channel is active.
            addData(d, false);
        }

        /// <summary>
        /// Status data is also queued in statusData, which the send loop transmits once at start.
        /// Changed is cleared so the main loop does not resend it unless a caller sets Changed
        /// again afterwards, as dataAddControls and dataAddOperatingTime do.
        /// </summary>
        void addStatusData(DataType d)
        {
            d.Changed = false;
            addData(d, false);
            if (!statusData.Contains(d))
            {
                statusData.Add(d);
            }
        }

        /// <summary>
        /// Runs on the communication thread. Replies for other device addresses are ignored, and a
        /// reply updates every stored data type that SameElement matches, not just the first.
        /// </summary>
        void com_DataReceived(object sender, DataReceivedEventArgs e)
        {
            // Logs every reply, including those meant for other devices.
            SystemLog.Instance.WriteLine(string.Format("comDataReceived ID {0} - sendID {1}", deviceAddr, e.Data.SendId));

            if (e.Data.DeviceAddr == deviceAddr)
            {
                SystemLog.Instance.WriteLine(string.Format("comDataReceived ID {0} - sendID {1} is my data", deviceAddr, e.Data.SendId));

                // Replies without a decoded data type are dropped, and readback status is not
                // updated for them.
                if (e.DecodedData.DataType != null)
                {
                    SystemLog.Instance.WriteLine(string.Format("ID {0} is my data {1}", e.DecodedData.DataType.DeviceAddr, e.DecodedData.DataType.GetDescription(), e.DecodedData.DataType.DspAddrMsb, e.DecodedData.DataType.DspAddrLsb));
                    // This loop runs on the communication thread while the send loop may be
                    // iterating the same list.
                    foreach (DataType d in data)
                    {
                        if (d != null && d.SameElement(e.DecodedData.DataType))
                        {
                            if (e.DecodedData.DataValid)
                            {
                                // Changed and Readback are cleared both before and after Load.
                                // Load can fire change events that set Changed again, and a value
                                // that came from the device must not be sent back to it.
                                d.Changed = false;
                                d.Readback = false;
                                SystemLog.Instance.WriteLine(string.Format("ID {0} begin loading data {1} msb {2} lsb {3}", d.DeviceAddr, d.GetDescription(), d.DspAddrMsb, d.DspAddrLsb));
                                d.Load(e.DecodedData.DataType, DataTypeNewDataEventTrigger.Device);
                                SystemLog.Instance.WriteLine(string.Format("ID {0} end loading data {1} msb {2} lsb {3}", d.DeviceAddr, d.GetDescription(), d.DspAddrMsb, d.DspAddrLsb));
                                d.Changed = false;
                                d.Readback = false;
                            }
                            else
                            {
                                SystemLog.Instance.WriteLine(string.Format("ID {0} DataValid == false {1} msb {2} lsb {3}", d.DeviceAddr, d.GetDescription(), d.DspAddrMsb, d.DspAddrLsb));

                                // An invalid reply is re-queued, as both readback and change,
                                // while RetryReadback allows it. After that the pending readback
                                // is dropped so the send loop stops asking.
                                if (d.RetryReadback())
                                {
                                    SystemLog.Instance.WriteLine(string.Format("Readback data not valid {0} {1}", d.GetDescription(), status.ToString()));
                                    d.Readback = true;
                                    d.Changed = true;
                                }
                                else
                                {
                                    // When no readback was pending, Changed is left as it was, so
                                    // a locally changed value that got an invalid reply stays
                                    // queued for sending.
                                    if (d.Readback)
                                    {
                                        d.Changed = false;
                                        d.Readback = false;
                                    }
                                    SystemLog.Instance.WriteLine(string.Format("Readback failed {0} {1}", d.GetDescription(), status.ToString()));
                                }
                            }
                        }
                    }

                    // Recalculated after every reply from this device, even when nothing matched,
                    // so the total readback progress shown in the status follows every answer.
                    UpdateReadbackStatus();
                }
            }
        }

        /// <summary>
        /// Channel 0 means one data type per channel. Inside an inputs section it covers all
        /// inputs, otherwise all outputs, and a single channel is always created as an output
        /// channel.
        /// </summary>
        void dataAddVolume(int channel)
        {
            if (channel == 0)
            {
                ChannelType type = ChannelType.Output;
                int count = outputs;
                if (readingInputSection)
                {
                    type = ChannelType.Input;
                    count = inputs;
                }
                for (int i = 1; i <= count; i++)
                {
                    // Unlike the other per-channel types, these copies are added with the
                    // multichannel flag off, so the restriction to the active channel does not
                    // apply to volume.
                    addData(new Volume(deviceAddr, getDspAddrMsb(i), i, 0.0f, true, type));
                }
            }
            else
            {
                // A single channel is always typed as an output, but getDspAddrMsb still reads
                // readingInputSection. Inside an inputs section in decimal mode its address is
                // therefore shifted by inputChannelIndex.
                addData(new Volume(deviceAddr, getDspAddrMsb(channel), channel, 0.0f, true, ChannelType.Output));
            }
        }

        void dataAddFilter(int channel, int index, float q, int freq)
        {
            // The filter index also serves as the function number, so each EQ band is its own
            // addressable function.
            int function = index;
            if (channel == 0)
            {
                ChannelType type = ChannelType.Output;
                int count = outputs;
                if (readingInputSection)
                {
                    type = ChannelType.Input;
                    count = inputs;
                }
                // Example: a Filter tag with index 3 and channel 0 on a device with 4 outputs adds
                // four filters for channels 1 to 4, each with function 3 and band index 3. q is
                // always 2, as passed by xmlDataHandler.
                for (int i = 1; i <= count; i++)
                {
                    addData(new Filter(deviceAddr, getDspAddrMsb(i), function, i, index, freq, q, 0.0f, false, type), true);
                }
            }
            else
            {
                addData(new Filter(deviceAddr, getDspAddrMsb(channel), function, channel, index, freq, q, 0.0f, false, ChannelType.Output));
            }
        }

        void dataAddSignals()
        {
            // Signals is created only once per device and shared. Its input signal index comes
            // from the device tag, so a signals entry before the device tag would use the
            // defaults.
            if (signals == null)
            {
                // outputs, inputs and inputSignalIndex are read only here, so the values in effect
                // at the first Signals tag are the ones kept.
                signals = new Signals(deviceAddr, null, outputs, inputs, inputSignalIndex);
            }
            // Queued in statusData, so the signal data is sent once when the send loop starts.
            addStatusData(signals);
        }

        public Signals Signals
        {
            get { return signals; }
        }

        /// <summary>
        /// Each of these single-value types starts from fixed values. A repeated tag adds another
        /// object, because none of these methods checks for an existing entry.
        /// </summary>
        void dataAddStandby()
        {
            Standby d = new Standby(deviceAddr, false);
            addData(d);
        }

        void dataAddDisplayLight()
        {
            DisplayLight d = new DisplayLight(deviceAddr, true, false);
            addData(d);
        }

        void dataAddLocks()
        {
            Locks d = new Locks(deviceAddr, false);
            addData(d);
        }

        void dataAddSlaveSub()
        {
            SlaveSub d = new SlaveSub(deviceAddr, false);
            addData(d);
        }

        /// <summary>
        /// number comes from the index attribute of the Relais tag.
        /// </summary>
        void dataAddRelais(int number)
        {
            Relais d = new Relais(deviceAddr, number);
            addData(d);
        }

        void dataAddPositionSensor()
        {
            PositionSensor d = new PositionSensor(deviceAddr, 0);
            addData(d);
        }

        /// <summary>
        /// All four values come straight from the FocusParameter tag. value is parsed with the
        /// dot-separated number format.
        /// </summary>
        void dataAddFocusParameter(int channel, int index, double value, int flags)
        {
            LineFocusParameters d = new LineFocusParameters(deviceAddr, channel, index, value, flags);
            addData(d);
        }

        void dataAddSubLevel()
        {
            XperienceSubLevel d = new XperienceSubLevel(deviceAddr, 0);
            addData(d);
        }

        void dataAddMono()
        {
            Mono d = new Mono(deviceAddr, false);
            addData(d);
        }

        void dataAddAutoPowerSave()
        {
            // Starts at 10 until a value is loaded from the device.
            AutoPowerSave d = new AutoPowerSave(deviceAddr, 10);
            addData(d);
        }

        void dataAddStackMate()
        {
            StackMate d = new StackMate(deviceAddr, 0, 0);
            addData(d);
        }

        /// <summary>
        /// The lock status is also registered with the device status, so the lock state is visible
        /// outside the device windows.
        /// </summary>
        void dataAddPasswordLockStatus()
        {
            PasswordLockStatus d = new PasswordLockStatus(deviceAddr, false, false);
            addData(d);
            status.AddLockStatus(d);
        }

        void dataAddPasswordLockControl()
        {
            PasswordLockControl d = new PasswordLockControl(deviceAddr);
            addData(d);
        }

        /// <summary>
        /// number comes from the number attribute, and is 0 when the tag has none.
        /// </summary>
        void dataAddSwitchConfiguration(int number)
        {
            SwitchConfiguration d = new SwitchConfiguration(deviceAddr, number, 0, 0, 0, 0);
            addData(d);
        }

        void dataAddCardioidSwitch()
        {
            CardioidSwitch d = new CardioidSwitch(deviceAddr, false);
            addData(d);
        }

        void dataAddControls(int numAmpChannels, bool checkVoltage)
        {
            // Only the first Controls entry counts. Later ones keep its amp channel count and
            // voltage check, and just bind their controls to the same object.
            if (controls == null)
            {
                controls = new Controls(deviceAddr);
                controls.SetNumAmpChannels(numAmpChannels);
                controls.Enable48VCheck(checkVoltage);
                // Changed is set after being registered, but addStatusData clears it again.
                // Because of that, Controls is sent at start only through the one-time statusData
                // pass.
                controls.Changed = true;
                status.AddControls(controls);
                addStatusData(controls);
            }
        }

        void dataAddOperatingTime()
        {
            OperatingTime d = new OperatingTime(deviceAddr);
            // This flag is also cleared by addStatusData. The final Changed and Readback values
            // come from the readback attribute, which xmlDataHandler applies to the whole group
            // after this method returns.
            d.Changed = true;
            addStatusData(d);
        }

        void dataAddXover(int channel, int dspAddrLsb, string filter, int freq)
        {
            // An index above 2 marks a single special high-pass crossover. Any LowPass filter
            // here, and channel 0, create nothing.
            if (dspAddrLsb > 2)    // new xover
            {
                if (filter == "HighPass")
                {
                    addData(new Xover(deviceAddr, getDspAddrMsb(channel), dspAddrLsb, channel, freq, XoverType.HighPass, false, ChannelType.Special));
                }
            }
            else   // old xover
            {
                if (channel == 0)
                {
                    ChannelType type = ChannelType.Output;
                    int count = outputs;
                    if (readingInputSection)
                    {
                        type = ChannelType.Input;
                        count = inputs;
                    }
                    for (int i = 1; i <= count; i++)
                    {
                        if (filter == "HighPass")
                        {
                            // With no index given, old crossovers use 1 for high-pass and 2 for
                            // low-pass. The default is stored into dspAddrLsb on the first pass,
                            // so every channel in the loop gets the same value.
                            if (dspAddrLsb == 0)
                            {
                                dspAddrLsb = 1;
                            }
                            // Example: an Xover tag with filter HighPass, channel 0 and no index
                            // on a device with 2 outputs adds two high-pass entries, both at LSB 1
                            // and both bound to the active-channel restriction.
                            addData(new Xover(deviceAddr, getDspAddrMsb(i), dspAddrLsb, i, freq, XoverType.HighPass, false, type), true);
                        }
                        else if (filter == "LowPass")
                        {
                            if (dspAddrLsb == 0)
                            {
                                dspAddrLsb = 2;
                            }
                            addData(new Xover(deviceAddr, getDspAddrMsb(i), dspAddrLsb, i, freq, XoverType.LowPass, false, type), true);
                        }
                    }
                }
                else
                {
                    // For a single channel the index is used as given. The defaults of 1 and 2
                    // apply only inside the channel 0 loop.
                    if (filter == "HighPass")
                    {
                        addData(new Xover(deviceAddr, getDspAddrMsb(channel), dspAddrLsb, channel, freq, XoverType.HighPass, false, ChannelType.Output));

                    }
                    else if (filter == "LowPass")
                    {
                        addData(new Xover(deviceAddr, getDspAddrMsb(channel), dspAddrLsb, channel, freq, XoverType.LowPass, false, ChannelType.Output));
                    }
                }
            }
        }

        /// <summary>
        /// maxDelay is 640.62 unless the tag gives max_delay.
        /// </summary>
        void dataAddDelay(int channel, double maxDelay)
        {
            if (channel == 0)
            {
                ChannelType type = ChannelType.Output;
                int count = outputs;
                if (readingInputSection)
                {
                    type = ChannelType.Input;
                    count = inputs;
                }
                for (int i = 1; i <= count; i++)
                {
                    addData(new SystemDelay(deviceAddr, getDspAddrMsb(i), i, 0.0f, false, maxDelay, type), true);
                }
            }
            else
            {
                addData(new SystemDelay(deviceAddr, getDspAddrMsb(channel), channel, 0.0f, false, maxDelay, ChannelType.Output));
            }
        }

        /// <summary>
        /// Routing takes the input number as its function number. Channel 0 always covers the
        /// outputs, even inside an inputs section, because routing sends inputs to outputs.
        /// </summary>
        void dataAddRouting(int channel, int input)
        {
            int function = input;
            if (channel == 0)
            {
                for (int i = 1; i <= outputs; i++)
                {
                    // Example: a Routing tag with input 2 and channel 0 on a device with 4 outputs
                    // adds four entries, one per output, each with function 2.
                    addData(new Routing(deviceAddr, getDspAddrMsb(i), function, i, input, 0.0f, false), true);
                }
            }
            else
            {
                addData(new Routing(deviceAddr, getDspAddrMsb(channel), function, channel, input, 0.0f, false));
            }
        }

        /// <summary>
        /// Dynamic entries start at 24, 24 and 2 until they are loaded from the device.
        /// </summary>
        void dataAddDynamic(int channel)
        {
            if (channel == 0)
            {
                ChannelType type = ChannelType.Output;
                int count = outputs;
                if (readingInputSection)
                {
                    type = ChannelType.Input;
                    count = inputs;
                }
                for (int i = 1; i <= count; i++)
                {
                    addData(new Dynamic(deviceAddr, getDspAddrMsb(i), i, 24.0f, 24.0f, 2, false, type), true);
                }
            }
            else
            {
                addData(new Dynamic(deviceAddr, getDspAddrMsb(channel), channel, 24.0f, 24.0f, 2, false, ChannelType.Output));
            }
        }

        /// <summary>
        /// The times start at 20 and 200.
        /// </summary>
        void dataAddDynamicTime(int channel)
        {
            if (channel == 0)
            {
                ChannelType type = ChannelType.Output;
                int count = outputs;
                if (readingInputSection)
                {
                    type = ChannelType.Input;
                    count = inputs;
                }
                for (int i = 1; i <= count; i++)
                {
                    addData(new DynamicTime(deviceAddr, getDspAddrMsb(i), i, 20.0, 200.0, type), true);
                }
            }
            else
            {
                addData(new DynamicTime(deviceAddr, getDspAddrMsb(channel), channel, 20.0, 200.0, ChannelType.Output));
            }
        }

        void dataAddDynamicGain(int channel)
        {
            if (channel == 0)
            {
                ChannelType type = ChannelType.Output;
                int count = outputs;
                if (readingInputSection)
                {
                    type = ChannelType.Input;
                    count = inputs;
                }
                for (int i = 1; i <= count; i++)
                {
                    addData(new DynamicGain(deviceAddr, getDspAddrMsb(i), i, 0.0f, type), true);
                }
            }
            else
            {
                addData(new DynamicGain(deviceAddr, getDspAddrMsb(channel), channel, 0.0f, ChannelType.Output));
            }
        }

        /// <summary>
        /// Gates start at -80.
        /// </summary>
        void dataAddGate(int channel)
        {
            if (channel == 0)
            {
                ChannelType type = ChannelType.Output;
                int count = outputs;
                if (readingInputSection)
                {
                    type = ChannelType.Input;
                    count = inputs;
                }
                for (int i = 1; i <= count; i++)
                {
                    addData(new Gate(deviceAddr, getDspAddrMsb(i), i, -80.0f, false, type), true);
                }
            }
            else
            {
                addData(new Gate(deviceAddr, getDspAddrMsb(channel), channel, -80.0f, false, ChannelType.Output));
            }
        }

        void dataAddGateTime(int channel)
        {
            if (channel == 0)
            {
                ChannelType type = ChannelType.Output;
                int count = outputs;
                if (readingInputSection)
                {
                    type = ChannelType.Input;
                    count = inputs;
                }
                for (int i = 1; i <= count; i++)
                {
                    addData(new GateTime(deviceAddr, getDspAddrMsb(i), i, 5, type), true);
                }
            }
            else
            {
                addData(new GateTime(deviceAddr, getDspAddrMsb(channel), channel, 5, ChannelType.Output));
            }
        }

        /// <summary>
        /// For channel 0 the generator ignores channelType and always uses output channels.
        /// channelType applies only to a single channel.
        /// </summary>
        void dataAddGenerator(int channel, ChannelType channelType)
        {
            if (channel == 0)
            {
                for (int i = 1; i <= outputs; i++)
                {
                    addData(new Generator(deviceAddr, getDspAddrMsb(i), i, 1000, -80.0f, 0, ChannelType.Output), true);
                }
            }
            else
            {
                addData(new Generator(deviceAddr, getDspAddrMsb(channel), channel, 1000, -80.0f, 0, channelType));
            }
        }

        /// <summary>
        /// The switch is addressed by its raw channel number, not by getDspAddrMsb, so binary
        /// addressing does not apply to it.
        /// </summary>
        void dataAddGeneratorSwitch(int channel)
        {
            if (channel == 0)
            {
                for (int i = 1; i <= outputs; i++)
                {
                    // Example: in binary mode channel 3 is addressed as 3 here, where
                    // getDspAddrMsb would give 4.
                    addData(new GeneratorSwitch(deviceAddr, i, i, ChannelType.Output), true);
                }
            }
            else
            {
                addData(new GeneratorSwitch(deviceAddr, channel, channel, ChannelType.Output));
            }
        }

        /// <summary>
        /// Each speaker channel gets a preset entry and a preset name entry.
        /// GetCurrentSpeakerPresetName and LoadSpeakerPreset find them by channel number.
        /// </summary>
        void dataAddSpeaker(int channel)
        {
            if (channel == 0)
            {
                for (int i = 1; i <= outputs; i++)
                {
                    addData(new CurrentSpeakerPreset(deviceAddr, getDspAddrMsb(i), i), true);
                    // The name entry starts empty with number 0. Readback or LoadSpeakerPreset
                    // fills it in.
                    addData(new CurrentSpeakerPresetName(deviceAddr, getDspAddrMsb(i), i, 0, ""), true);
                }
            }
            else
            {
                addData(new CurrentSpeakerPreset(deviceAddr, getDspAddrMsb(channel), channel));
                addData(new CurrentSpeakerPresetName(deviceAddr, getDspAddrMsb(channel), channel, 0, ""));
            }
        }

        /// <summary>
        /// Amplifier presets exist only for outputs. Channel 0 covers all outputs, even inside an
        /// inputs section.
        /// </summary>
        void dataAddAmplifier(int channel)
        {
            if (channel == 0)
            {
                for (int i = 1; i <= outputs; i++)
                {
                    addData(new CurrentAmplifierPreset(deviceAddr, getDspAddrMsb(i), i, 0, ""), true);
                }
            }
            else
            {
                addData(new CurrentAmplifierPreset(deviceAddr, getDspAddrMsb(channel), channel, 0, ""));
            }
        }

        /// <summary>
        /// Only presets above 10 can be saved. Lower numbers, or a device without a Preset data
        /// entry, are ignored without a message.
        /// </summary>
        public void SavePreset(int number, string name)
        {
            if (number > 10 && currentPresetName != null)
            {
                currentPresetName.Name = name;
                currentPresetName.Nr = number;
                if (com != null)
                {
                    // The name is sent before the save command, so the device stores the preset
                    // under the new name. The local list is updated only when com exists.
                    com.Send(currentPresetName, -1, 0);
                    com.Send(new SavePreset(deviceAddr, number, -1, 0));
                    // Local PresetName entries with that number take the new name at once, so
                    // lists built from data show it without waiting for a readback.
                    foreach (DataType dt in data)
                    {
                        if (dt is PresetName)
                        {
                            if (((PresetName)dt).Nr == number)
                            {
                                ((PresetName)dt).Name = name;
                            }
                        }
                    }
                }
            }
        }

        void dataAddChannelName(int channel)
        {
            if (channel == 0)       // all channels - use own channel names
            {
                ChannelType type = ChannelType.Output;
                int count = outputs;
                if (readingInputSection)
                {
                    type = ChannelType.Input;
                    count = inputs;
                }
                for (int i = 1; i <= count; i++)
                {
                    // Input names follow the output names. With 4 outputs, input 1 uses name
                    // channel 5 and is labelled "Input 1". Only output names go into
                    // outputChannelNameList, which GetChannelName and the channel switches search.
                    int nameChannel = i;
                    string namePrefix = "Channel ";
                    if (readingInputSection)
                    {
                        nameChannel += NumOutputs;
                        namePrefix = "Input ";
                    }
                    ChannelName d = new ChannelName(deviceAddr, nameChannel, i, namePrefix + i.ToString(), type);
                    addData(d, true);
                    if (d.ChannelType == ChannelType.Output)
                    {
                        outputChannelNameList.Add(d);
                    }
                }
            }
            else
            {
                // A single channel is always treated as an output name, even inside an inputs
                // section, and its name channel equals its channel number.
                int nameChannel = channel;
                ChannelName d = new ChannelName(deviceAddr, nameChannel, channel, "Channel " + channel.ToString(), ChannelType.Output);
                addData(d);
                outputChannelNameList.Add(d);
            }
        }

        void dataAddPreset(int index)
        {
            // Only the last Preset entry is kept in these fields, so SavePreset and LoadPreset act
            // on that one.
            currentPresetName = new CurrentPresetName(deviceAddr, index, "");
            addData(currentPresetName);
            currentPreset = new CurrentPreset(deviceAddr, index);
            // Each Preset tag subscribes its own CurrentPreset, so loading a preset starts the
            // readback of device values.
            currentPreset.StartDataTypesReadback += new EventHandler(currentPreset_StartDataTypesReadback);
            addData(currentPreset);
        }

        void dataAddBittnerAmpStatus()
        {
            // Marking the device as this amplifier type makes StartSendLoop pick sendLoopBittner.
            // The status is read back and sent once at start through statusData.
            bittner = true;
            bittnerStatus = new BittnerAmpStatus(deviceAddr, false, false, false, false, false, false, false, false, false);
            bittnerStatus.Readback = true;
            addStatusData(bittnerStatus);
            bittnerStandby = new BittnerStandby(deviceAddr);
            addData(bittnerStandby);
        }

        /// <summary>
        /// As with the amp status, the Readback set here is overwritten by the tag's readback
        /// attribute in xmlDataHandler.
        /// </summary>
        void dataAddBittnerLoadImpedance()
        {
            BitterAmpLoadImpedance d = new BitterAmpLoadImpedance(deviceAddr, 1000, false, 1000, false);
            d.Readback = true;
            addStatusData(d);
        }

        void dataAddBittnerAmpTemperature()
        {
            BittnerAmpTemperature d = new BittnerAmpTemperature(deviceAddr, 0, 0);
            d.Readback = true;
            addStatusData(d);
        }

        /// <summary>
        /// index comes from the index or input attribute of the tag.
        /// </summary>
        void dataAddErrorConfig(int index)
        {
            ErrorConfig d = new ErrorConfig(deviceAddr, index, false);
            addData(d);
        }

        public bool DecimalChannelAddressing
        {
            get
            {
                return decimalChannelAddressing;
            }
        }


        /// <summary>
        /// A new NumberFormatInfo starts with invariant settings. Only the separator and the signs
        /// are set here, so a value like -12.5 parses the same on every system.
        /// </summary>
        void initProvider()
        {
            provider.NumberDecimalSeparator = ".";
            provider.PositiveSign = "+";
            provider.NegativeSign = "-";
        }
        /// <summary>
        /// Reads elements until the reader ends. Templates call this recursively with their own
        /// reader, sharing the same state (current widget, data group, function and input section),
        /// so a template can add to the widget that includes it.
        /// </summary>
        void readXml(XmlTextReader xml, GfxLoader skin)
        {
            // The loop ends when this reader is exhausted. For a template reader, control then
            // returns to the include handler and the outer loop goes on.
            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    // The device tag is handled even before deviceTag is set, because it is the
                    // tag that sets it.
                    if (xml.Name == "device")
                    {
                        xmlDeviceHandler(xml);
                    }

                    else if (deviceTag == true)
                    {
                        // Most handlers read only attributes. The next Read moves on to the
                        // element's children, so nesting in the XML is expressed mainly through
                        // the current-state fields.
                        switch (xml.Name)
                        {
                            case "data":
                                xmlDataHandler(xml);
                                break;
                            case "function":
                                xmlFunctionHandler(xml);
                                break;
                            case "widget":
                                xmlWidgetHandler(xml, skin);
                                break;
                            case "remote":
                                xmlRemoteHandler(xml);
                                break;
                            case "fader":
                                xmlFaderHandler(xml, skin);
                                break;
                            case "adjust":
                                xmlAdjustHandler(xml, skin);
                                break;
                            case "toggle":
                                xmlToggleHandler(xml, skin);
                                break;
                            case "button":
                                xmlButtonHandler(xml, skin);
                                break;
                            case "status":
                                xmlStatusHandler(xml, skin);
                                break;
                            case "statustoggle":
                                xmlStatusToggleStartHandler(xml, skin);
                                break;
                            case "edit":
                                xmlEditHandler(xml, skin);
                                break;
                            case "ledbar":
                                xmlLedbarStart(xml, skin);
                                break;
                            case "img":
                                // "img" has two meanings. Inside a ledbar it adds an LED level
                                // image, otherwise it adds a state image to the open statustoggle.
                                if (ledBar == true)
                                {
                                    xmlLedbarImageHandler(xml, skin);
                                }
                                else
                                {
                                    xmlStatusToggleImageHandler(xml, skin);
                                }
                                break;
                            case "image":
                                xmlImageHandler(xml, skin);
                                break;
                            case "graph":
                                xmlGraphHandler(xml);
                                break;
                            case "text":
                                xmlTextHandler(xml);
                                break;
                            case "channelswitch":
                                xmlChannelswitchHandler(xml, skin);
                                break;
                            // The template is parsed in place by a recursive readXml call, so its
                            // elements use and change the current widget, data group and function
                            // just like inline elements.
                            case "include":
                                xmlIncludeTemplateHandler(xml, skin);
                                break;
                            case "bevel":
                                xmlBevelHandler(xml, skin);
                                break;
                            case "scale":
                                xmlScaleHandler(xml);
                                break;
                            case "link":
                                // The first link tag creates the shared two-channel Link, with
                                // address 0xff, and queues it for readback. Later link and
                                // channellink tags bind to the same object.
                                currentLinkButton = xmlToggleHandler(xml, skin);
                                if (link2ch == null)
                                {
                                    link2ch = new Link(deviceAddr, 0xff);
                                    link2ch.Readback = true;
                                    link2ch.Changed = true;
                                    // Added to data directly rather than through addData. It
                                    // therefore belongs to no group, and the readback attribute of
                                    // a data tag never changes its flags.
                                    data.Add(link2ch);
                                }
                                if (currentLinkButton != null)
                                {
                                    currentLinkButton.SetIsLinkButton();
                                    currentLinkButton.ConnectData(link2ch);
                                    currentLinkButton.InitFromConnectedData();
                                }
                                break;
                            case "channellink":
                                GuiToggleButton glink = xmlToggleHandler(xml, skin);
                                // A channellink only binds when a link tag came earlier. Otherwise
                                // the toggle remains with no link data.
                                if (link2ch != null)
                                {
                                    glink.ConnectData(link2ch);
                                    glink.SetIsLinkButton();
                                    glink.InitFromConnectedData();
                                }
                                break;
                            // A second linkgroup opened before the first one closes replaces the
                            // unfinished group.
                            case "linkgroup":
                                currentLinkGroup = new LinkGroup();
                                break;
                            case "linkswitch":
                                xmlLinkSwitchHandler(xml, skin);
                                break;
                            // Only the start of the section is marked here. The dataAdd methods
                            // and getDspAddrMsb read the flag while the section's data tags are
                            // parsed.
                            case "inputs":
                                readingInputSection = true;
                                break;
                            // Elements not listed here are skipped together with their attributes,
                            // but their children are still read.
                            default:
                                break;
                        }
                    }
                }

                // End tags are checked even before the device tag. A closing "data" or "function"
                // tag always resets its current state.
                if (xml.NodeType == XmlNodeType.EndElement)
                {
                    string n = xml.Name;
                    switch (n)
                    {
                        case "ledbar":
                            xmlLedbarEnd();
                            break;
                        case "data":
                            xmlDataEnd();
                            break;
                        case "function":
                            xmlFunctionEnd();
                            break;
                        case "statustoggle":
                            xmlStatusToggleEndHandler(xml, skin);
                            break;
                        // Clearing the link button stops later data groups from being connected to
                        // it.
                        case "link":
                            currentLinkButton = null;
                            break;
                        case "linkgroup":
                            // A link group is published only when its end tag is reached. Until
                            // then LinkGroup returns the previous group or null.
                            linkGroup = currentLinkGroup;
                            currentLinkGroup = null;
                            break;
                        case "inputs":
                            readingInputSection = false;
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Sets the function context for the elements that follow, until the closing tag. The
        /// channel range is stored in fields shared by all later list types. count defaults to 100
        /// when the attribute is missing.
        /// </summary>
        void xmlFunctionHandler(XmlTextReader xml)
        {
            string widget = "";
            string type = "";
            string status = "";
            int count = 100;

            bool link = false;
            bool link_locked = false;

            // Conversion errors are not caught here. A bad number or bool ends the whole load
            // through the constructor's catch, whereas xmlDataHandler skips only the bad data tag.
            while (xml.MoveToNextAttribute())
            {
                if (xml.Name == "widget")
                {
                    widget = xml.Value;
                }

                if (xml.Name == "type")
                {
                    type = xml.Value;
                }

                if (xml.Name == "first_channel")
                {
                    // These fields are not reset for each tag, so a function without first_channel
                    // keeps the value from an earlier function.
                    firstChannel = Convert.ToInt32(xml.Value);
                }

                if (xml.Name == "last_channel")
                {
                    lastChannel = Convert.ToInt32(xml.Value);
                }

                if (xml.Name == "count")
                {
                    count = Convert.ToInt32(xml.Value);
                }

                if (xml.Name == "status")
                {
                    status = xml.Value.Trim();
                }

                if (xml.Name == "link")
                {
                    link = Convert.ToBoolean(xml.Value);
                }

                if (xml.Name == "link_locked")
                {
                    link_locked = Convert.ToBoolean(xml.Value);
                }
            }

            // Only the widget name is trimmed. The function type is compared exactly as written.
            widget = widget.Trim();
            // A function without a widget name keeps the previous window function, which can then
            // be added to functionTable a second time and throw.
            if (widget != "")
            {
                currentWindowFunction = widget;
            }


            // A missing or unknown type leaves currentFunctionType as an earlier tag set it, until
            // the function end tag resets it.
            switch (type)
            {
                case "PresetList":
                    currentFunctionType = DeviceGuiFunctionType.PresetList;
                    // Preset lists always hold 100 entries. The count attribute is used only by
                    // speaker and amplifier lists.
                    createPresetList();
                    break;
                case "SpeakerList":
                    // The link attributes matter only for SpeakerList; other types ignore them.
                    linkedSpeakerPresets = link;
                    linkedSpeakerPresetsLocked = link_locked;
                    currentFunctionType = DeviceGuiFunctionType.SpeakerList;
                    createSpeakerList(count);
                    break;
                case "AmplifierList":
                    currentFunctionType = DeviceGuiFunctionType.AmplifierList;
                    createAmplifierList(count);
                    break;
            }


            // A status attribute that is empty or missing keeps the previous status type. An
            // unknown value resets it to None.
            if (status != "")
            {
                switch (status)
                {
                    case "Status":
                        currentFunctionStatusType = FunctionStatusType.Status;
                        break;
                    case "Routing":
                        currentFunctionStatusType = FunctionStatusType.Routing;
                        break;
                    case "Equalizer":
                        currentFunctionStatusType = FunctionStatusType.Equalizer;
                        break;
                    case "Delay":
                        currentFunctionStatusType = FunctionStatusType.Delay;
                        break;
                    case "Dynamic":
                        currentFunctionStatusType = FunctionStatusType.Dynamic;
                        break;
                    case "Xover":
                        currentFunctionStatusType = FunctionStatusType.Xover;
                        break;
                    case "Generator":
                        currentFunctionStatusType = FunctionStatusType.Generator;
                        break;
                    default:
                        currentFunctionStatusType = FunctionStatusType.None;
                        break;
                }
            }

        }

        /// <summary>
        /// Reads switch elements until the closing remote tag. Each switch can override the startup
        /// read default. A switch missing its id, its contact or its signal is skipped, and the
        /// name falls back to the signal.
        /// </summary>
        void xmlRemoteHandler(XmlTextReader xml)
        {
            remoteConfig = true;
            // Each remote tag starts a fresh list, dropping the switches of an earlier remote tag.
            RemoteSwitchList = new List<RemoteSwitch>();
            bool startUpReadFeature = false;
            bool selfControlFeature = false;
            while (xml.MoveToNextAttribute())
            {
                if (xml.Name == "startup_read_feature")
                {
                    startUpReadFeature = Convert.ToBoolean(xml.Value);
                }
                else if (xml.Name == "self_control_feature")
                {
                    selfControlFeature = Convert.ToBoolean(xml.Value);
                }
            }

            // The handler reads the remote's children itself, up to the closing remote tag, so
            // readXml never sees the switch elements. Without a closing tag it reads to the end of
            // the document.
            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "switch")
                    {
                        string signal = "";
                        int id = 0;
                        int contact = 0;
                        string name = "";
                        // Each switch starts from the remote's startup read default and can
                        // override it with its own attribute.
                        bool sur = startUpReadFeature;
                        while (xml.MoveToNextAttribute())
                        {
                            if (xml.Name == "signal")
                            {
                                signal = xml.Value.Trim();
                            }
                            else if (xml.Name == "id")
                            {
                                id = Convert.ToInt32(xml.Value);
                            }
                            else if (xml.Name == "contact")
                            {
                                contact = Convert.ToInt32(xml.Value);
                            }
                            else if (xml.Name == "name")
                            {
                                name = xml.Value.Trim();
                            }
                            else if (xml.Name == "startup_read_feature")
                            {
                                sur = Convert.ToBoolean(xml.Value);
                            }
                        }

                        // Example: a switch with id 2, contact 1, signal Mute and no name is added
                        // with the name Mute. One with contact 0 is dropped.
                        if (id > 0 && contact > 0 && signal != "")
                        {
                            if (name == "")
                            {
                                name = signal;
                            }

                            // selfControlFeature comes from the remote tag and is the same for all
                            // its switches.
                            RemoteSwitchList.Add(new RemoteSwitch(signal, id, contact, name, sur, selfControlFeature));
                        }
                    }
                }
                else
                {
                    if (xml.NodeType == XmlNodeType.EndElement)
                    {
                        if (xml.Name == "remote")
                        {
                            break;
                        }
                    }
                }
            }
        }

        void xmlWidgetHandler(XmlTextReader xml, GfxLoader skin)
        {
            string img = "";
            string close = "";
            string close_highlight = "";
            string name = "";
            string type = "";
            bool cpr = false;
            bool overlap = true;
            // linkId stays -1 when link_id is missing.
            int linkId = -1;

            while (xml.MoveToNextAttribute())
            {
                if (xml.Name == "name")
                {
                    name = xml.Value;
                }

                if (xml.Name == "type")
                {
                    type = xml.Value.Trim();
                }

                if (xml.Name == "img")
                {
                    img = xml.Value;
                }

                if (xml.Name == "close")
                {
                    close = xml.Value;
                }

                if (xml.Name == "close_highlight")
                {
                    close_highlight = xml.Value;
                }

                if (xml.Name == "x")
                {
                    int x = Convert.ToInt32(xml.Value);
                }

                if (xml.Name == "y")
                {
                    int y = Convert.ToInt32(xml.Value);
                }

                if (xml.Name == "cpr")
                {
                    cpr = Convert.ToBoolean(xml.Value.Trim());
                }

                if (xml.Name == "link_id")
                {
                    linkId = Convert.ToInt32(xml.Value);
                }
            }

            // Overlap is turned off for the routing window, for class 0xc00 and for any device
            // with more than two outputs.
            if (name == "Routing")
            {
                overlap = false;
            }

            // Example: a device with 4 outputs gets non-overlapping windows whatever their names.
            // One with 2 outputs overlaps unless the window is Routing or the class is 0xc00.
            if (deviceClass == 0xc00 || outputs > 2)
            {
                overlap = false;
            }

            // The new widget becomes the current one, and every following control goes into it
            // until the next widget tag.
            currentWidget = new GuiWidget(skin.Image(img), outputs, deviceAddr, overlap);
            currentWidget.SetDict(dict);
            currentWidget.Name = name;
            currentWidget.SetLinkId(linkId);

            // A close button is added only when both images are given.
            if (close != "" && close_highlight != "")
            {
                currentWidget.AddCloseButton(skin.Image(close), skin.Image(close_highlight));
            }

            // deviceAlias is created by the device tag, so a widget tag before it fails here and
            // loading is aborted.
            currentWidget.Text = deviceAlias.Name + " ID:" + deviceAddr.ToString();

            if (cpr == true)
            {
                currentWidget.AddCopyPasteReset();
                // Copy and paste requests from the window are passed on through the device's
                // CopyPaste event.
                currentWidget.CopyPaste += new DataCopyHandler(widgetCopyPaste);
            }

            // The main window opens at the position given to the constructor, and closing it hides
            // the whole device.
            if (type == "main")
            {
                currentWidget.SetMainWidget();
                currentWidget.X = createPositionX;
                currentWidget.Y = createPositionY;
                mainWidget = currentWidget;
                mainWidget.Close += new EventHandler(mainWidget_Close);

                currentWidget.AddResetWindowPositions();
                currentWidget.ResetWindowPositions += new EventHandler(currentWidget_ResetWindowPositions);
            }

            widgets.Add(currentWidget);

            // Connects the window to a toggle only when that toggle was declared before the
            // widget, under the same function name.
            if (functionTable.ContainsKey(name))
            {
                currentWidget.ConnectViewHideToggle(functionTable[name]);
            }
        }

        void xmlLedbarStart(XmlTextReader xml, GfxLoader skin)
        {
            // Outside a widget nothing is set. ledBar stays false, and the ledbar's img children
            // then go to the status toggle handler instead.
            if (currentWidget != null)
            {
                // Starting a ledbar discards the images of any unfinished earlier one.
                imgList = new List<GuiLedBarImage>();

                ledBar = true;
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                    {
                        next_x = Convert.ToInt32(xml.Value);
                    }

                    if (xml.Name == "y")
                    {
                        next_y = Convert.ToInt32(xml.Value);
                    }

                    if (xml.Name == "img")
                    {
                        ledbar_background = skin.Image(xml.Value);
                    }

                    if (xml.Name == "signal_index")
                    {
                        next_signal_index = Convert.ToInt32(xml.Value);
                    }
                }
            }
        }

        void xmlLedbarImageHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (imgList != null)
            {
                // An img without a name attribute is still added, with a null image.
                Image img = null;
                // -100 is the level used when signal_value is missing.
                int n = -100;
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "name")
                    {
                        img = skin.Image(xml.Value);
                    }

                    if (xml.Name == "signal_value")
                    {
                        n = Convert.ToInt32(xml.Value);
                    }
                }

                // Images keep XML order, and each pairs a picture with the level in n.
                imgList.Add(new GuiLedBarImage(img, n));
            }
        }

        void xmlLedbarEnd()
        {
            // Builds the LED bar only at its end tag, after all its images are read. Leaving
            // ledBar set would send later img tags to the LED list.
            if (imgList != null && currentWidget != null)
            {
                ledBar = false;
                GuiLedBar l = new GuiLedBar(ledbar_background, imgList, next_signal_index);
                ledbar_background = null;
                imgList = null;
                l.X = next_x;
                l.Y = next_y;
                if (currentData != null)
                {
                    // The bar binds to the data group that is open at its end tag, if any.
                    l.ConnectData(currentData);
                }
                currentWidget.Add(l);
            }
        }

        void xmlGraphHandler(XmlTextReader xml)
        {
            // Only the types Freq and Dynamic build a graph; any other type adds nothing.
            if (currentWidget != null)
            {
                int x = 0;
                int y = 0;
                int width = 0;
                int height = 0;
                string type = "";
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "width")
                    {
                        width = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "height")
                    {
                        height = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "type")
                    {
                        type = xml.Value;
                    }
                }

                if (type == "Freq")
                {
                    GuiGraph g = new GuiGraph(outputs);
                    g.X = x;
                    g.Y = y;
                    g.Width = width;
                    g.Height = height;
                    // The frequency graph binds only to output channel data already loaded.
                    // Filters or crossovers declared after the graph are not shown.
                    foreach (DataType dt in data)
                    {
                        // Only entries of this device and of output channels qualify, so input
                        // filters never appear in the frequency graph.
                        if (dt.DeviceAddr == deviceAddr && dt.ChannelType == ChannelType.Output)
                        {
                            if (dt is Filter || dt is Xover || dt is ChannelName)
                            {
                                g.ConnectData(dt);
                            }
                        }
                    }
                    currentWidget.Add(g);
                }
                else if (type == "Dynamic")
                {
                    GuiGraphDynamic g1 = new GuiGraphDynamic(outputs);
                    g1.X = x;
                    g1.Y = y;
                    g1.Width = width;
                    g1.Height = height;
                    foreach (DataType dt in data)
                    {
                        // Unlike the frequency graph, the dynamics graph does not filter by
                        // channel type, so input Dynamic and DynamicGain entries are connected
                        // too.
                        if (dt.DeviceAddr == deviceAddr)
                        {
                            if (dt is Dynamic || dt is DynamicGain)
                            {
                                g1.ConnectData(dt);
                            }
                        }
                    }
                    currentWidget.Add(g1);
                }
            }
        }

        void xmlBevelHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (currentWidget != null)
            {
                int x = 0;
                int y = 0;
                int width = 0;
                int height = 0;
                string img = "";

                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "width")
                    {
                        width = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "height")
                    {
                        height = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "img")
                    {
                        img = xml.Value;
                    }
                }

                // The bevel uses the given image, position and size, and missing attributes
                // default to 0.
                GuiBevel g = new GuiBevel(skin.Image(img), x, y, width, height);
                currentWidget.Add(g);
            }
        }

        void xmlScaleHandler(XmlTextReader xml)
        {
            if (currentWidget != null)
            {
                int x = 0;
                int y = 0;
                int width = 0;
                int height = 0;
                int style = 0;

                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "width")
                    {
                        width = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "height")
                    {
                        height = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "style")
                    {
                        style = Convert.ToInt32(xml.Value);
                    }
                }
                // Only the style and the position are passed to the scale.
                GuiScale s = new GuiScale(style);
                s.X = x;
                s.Y = y;
                currentWidget.Add(s);
            }
        }


        void xmlStatusToggleStartHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (currentWidget != null)
            {
                // A new start tag discards the images of any unfinished status toggle.
                statusImgList = new Dictionary<int, StatusToggleState>();
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                    {
                        next_x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        next_y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "text")
                    {
                        next_text = xml.Value;
                    }
                }
            }
        }

        void xmlStatusToggleImageHandler(XmlTextReader xml, GfxLoader skin)
        {
            // Images outside a statustoggle tag, or outside a widget, are ignored.
            if (currentWidget != null && statusImgList != null)
            {
                string on = "";
                string off = "";
                int sId = 0;
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "img_on")
                    {
                        on = xml.Value;
                    }
                    if (xml.Name == "img_off")
                    {
                        off = xml.Value;
                    }
                    if (xml.Name == "status")
                    {
                        sId = Convert.ToInt32(xml.Value);
                    }
                }

                // A second image with the same status id throws from Dictionary.Add and stops the
                // device from loading.
                statusImgList.Add(sId, new StatusToggleState(sId, skin.Image(on), skin.Image(off)));

            }
        }

        void xmlStatusToggleEndHandler(XmlTextReader xml, GfxLoader skin)
        {
            // A statustoggle without images creates nothing. Only the Status type is bound here,
            // and the others are bound later in xmlDataHandler.
            if (statusImgList != null && currentWidget != null && statusImgList.Count > 0)
            {
                // The toggle gets the function status type in effect at its end tag.
                GuiStatusToggle s = new GuiStatusToggle(statusImgList, currentFunctionStatusType);
                statusImgList = null;
                s.X = next_x;
                s.Y = next_y;
                s.SetIsGroup();
                if (next_text != "")
                {
                    s.Text = next_text;
                }
                next_text = "";
                currentWidget.Add(s);
                functionStatusToggles.Add(s);

                switch (currentFunctionStatusType)
                {
                    case FunctionStatusType.Status:
                        s.ConnectData(Status.DataTypeEmulation);
                        s.InitFromConnectedData();
                        break;
                }

                if (currentWindowFunction != null)
                {
                    // functionTable.Add throws on a name that is already in use.
                    functionTable.Add(currentWindowFunction, s);
                }

            }
        }

        void xmlTextHandler(XmlTextReader xml)
        {
            if (currentWidget != null)
            {
                int x = 0;
                int y = 0;
                int width = 0;
                int height = 0;
                int index = 0;
                string type = "";
                string txt = "";
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "width")
                    {
                        width = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "height")
                    {
                        height = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "index")
                    {
                        index = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "text")
                    {
                        txt = xml.Value;
                    }
                    if (xml.Name == "type")
                    {
                        type = xml.Value;
                    }
                }

                GuiText t = new GuiText(txt);
                t.X = x;
                t.Y = y;
                // index comes from the index attribute and is 0 if missing.
                t.SetIndex(index);
                // Only InputContact and Voltage set a text type; other values keep the default.
                if (type == "InputContact")
                {
                    t.TextType = GuiElementBase.GuiTextType.InputContact;
                }
                if (type == "Voltage")
                {
                    t.TextType = GuiElementBase.GuiTextType.Voltage;
                }
                // Width and height are set only when given, so otherwise the text keeps its own
                // size.
                if (width != 0)
                {
                    t.Width = width;
                }
                if (height != 0)
                {
                    t.Height = height;
                }
                currentWidget.Add(t);
                // The text is bound to the open data group after it has been added to the window.
                if (currentData != null)
                {
                    t.ConnectData(currentData);
                }
            }
        }

        void xmlImageHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (currentWidget != null)
            {
                int x = 0;
                int y = 0;
                Image img = null;

                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "img")
                    {
                        img = skin.Image(xml.Value);
                    }
                }


                // A tag without img adds nothing.
                if (img != null)
                {
                    GuiImage g = new GuiImage(img);
                    g.X = x;
                    g.Y = y;
                    currentWidget.Add(g);
                }

            }
        }

        /// <summary>
        /// A template is used only if it contains a template element. A missing resource or one
        /// without that element is skipped without a message, and parsing goes on from inside the
        /// template element.
        /// </summary>
        void xmlIncludeTemplateHandler(XmlTextReader xml, GfxLoader skin)
        {
            string template = "";
            while (xml.MoveToNextAttribute())
            {
                if (xml.Name == "template")
                {
                    template = xml.Value.Trim();
                }
            }

            // An include without a template attribute is ignored.
            if (template != "")
            {
                XmlTextReader tpl_xml = null;
                try
                {
                    bool templateTagFound = false;
                    // Resources are looked up by the template name. Any exception here, such as
                    // one for an unknown name, lands in the catch below, and the include is
                    // skipped.
                    Stream s = CalveZa.DeviceXmlResources.Data(template);
                    // Rewinding makes the template read from its start, whatever position the
                    // stream was left at.
                    s.Position = 0;
                    tpl_xml = new XmlTextReader(s);
                    // Everything before the template element is skipped, so the recursive readXml
                    // starts right after its start tag.
                    while (tpl_xml.Read())
                    {
                        if (tpl_xml.NodeType == XmlNodeType.Element && tpl_xml.Name == "template")
                        {
                            templateTagFound = true;
                            break;
                        }
                    }
                    if (!templateTagFound)
                    {
                        tpl_xml.Close();
                        tpl_xml = null;
                    }
                }
                catch (Exception)
                {
                    tpl_xml = null;
                }

                if (tpl_xml != null)
                {
                    // readXml runs until the template reader ends, and then the outer loop resumes
                    // after the include element.
                    readXml(tpl_xml, skin);
                }
            }
        }

        void xmlFaderHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (currentWidget != null)
            {
                string img = "";
                string highlight = "";
                string line = "";
                // Defaults: linear scale, no scale drawing, and a range and limits of 0.
                GuiFaderScaleDrawStyle scaleStyle = GuiFaderScaleDrawStyle.None;
                int x = 0;
                int y = 0;
                int range = 0;
                float min = 0;
                float max = 0;
                float value = 0;
                bool logScale = false;

                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "range")
                    {
                        range = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "img")
                    {
                        img = xml.Value;
                    }
                    if (xml.Name == "highlight")
                    {
                        highlight = xml.Value;
                    }
                    if (xml.Name == "line")
                    {
                        line = xml.Value;
                    }
                    // Example: min set to -80.5 parses as -80.5 with provider and is then narrowed
                    // to float.
                    if (xml.Name == "min")
                    {
                        min = (float)Convert.ToDouble(xml.Value, provider);
                    }
                    if (xml.Name == "max")
                    {
                        max = (float)Convert.ToDouble(xml.Value, provider);
                    }
                    if (xml.Name == "value")
                    {
                        value = (float)Convert.ToDouble(xml.Value, provider);
                    }
                    if (xml.Name == "scale")
                    {
                        // Only the exact values log and eq are recognised. Anything else keeps the
                        // linear scale and no drawing style.
                        if (xml.Value == "log")
                        {
                            logScale = true;
                        }
                    }
                    if (xml.Name == "scalestyle")
                    {
                        if (xml.Value == "eq")
                        {
                            scaleStyle = GuiFaderScaleDrawStyle.EQ;
                        }
                    }
                }

                GuiFader g = new GuiFader(skin.Image(img), skin.Image(highlight), range, x, y, min, max, logScale);
                g.Value = value;
                g.ScaleStyle = scaleStyle;
                if (line != "")
                {
                    // The fader line image is drawn only when a line attribute is given.
                    g.DrawFaderLine(skin.Image(line));
                }
                if (currentData != null)
                {
                    // Connected to every data type in the open group, for example all per-channel
                    // volumes made by a channel 0 Volume tag.
                    g.ConnectData(currentData);
                }
                currentWidget.Add(g);
            }
        }

        void xmlAdjustHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (currentWidget != null)
            {
                string img = "";
                string overlay = "";
                string type = "";
                int x = 0;
                int y = 0;
                float min = 0;
                float max = 0;
                float value = 0;
                GuiAdjustScale adjustScale = GuiAdjustScale.Lin;

                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "range")
                    {
                        int range = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "img")
                    {
                        img = xml.Value;
                    }
                    if (xml.Name == "type")
                    {
                        type = xml.Value;
                    }
                    if (xml.Name == "overlay")
                    {
                        overlay = xml.Value;
                    }
                    if (xml.Name == "min")
                    {
                        min = (float)Convert.ToDouble(xml.Value, provider);
                    }
                    if (xml.Name == "max")
                    {
                        max = (float)Convert.ToDouble(xml.Value, provider);
                    }
                    if (xml.Name == "value")
                    {
                        value = (float)Convert.ToDouble(xml.Value, provider);
                    }
                    // Any scale other than log or scaled stays linear.
                    if (xml.Name == "scale")
                    {
                        if (xml.Value == "log")
                        {
                            adjustScale = GuiAdjustScale.Log;
                        }
                        else if (xml.Value == "scaled")
                        {
                            adjustScale = GuiAdjustScale.Scaled;
                        }
                    }
                }

                GuiAdjust g = new GuiAdjust(skin.Image(img), skin.Image(overlay), x, y, min, max, adjustScale);
                g.X = x;
                g.Y = y;
                // type is passed on unchanged, and GuiAdjust interprets it.
                g.SetType(type);
                g.Value = value;
                if (currentData != null)
                {
                    g.ConnectData(currentData);
                }
                currentWidget.Add(g);
            }
        }

        /// <summary>
        /// Returns the created toggle so that the link and channellink cases can bind link data to
        /// it. Outside a widget it creates nothing and returns null.
        /// </summary>
        GuiToggleButton xmlToggleHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (currentWidget != null)
            {
                string img_off = "";
                string img_on = "";
                string txt = "";
                string type = "";
                string color = "";
                int x = 0;
                int y = 0;
                // linkId is 0 when link_id is missing, while widgets default to -1.
                int linkId = 0;

                bool tiny = false;

                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "text")
                    {
                        txt = xml.Value;
                    }
                    if (xml.Name == "type")
                    {
                        type = xml.Value.Trim();
                    }
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "link_id")
                    {
                        linkId = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "img_off")
                    {
                        img_off = xml.Value;
                    }
                    if (xml.Name == "img_on")
                    {
                        img_on = xml.Value;
                    }
                    if (xml.Name == "color")
                    {
                        color = xml.Value;
                    }
                    if (xml.Name == "font")
                    {
                        // Only the font value tiny changes the font.
                        switch (xml.Value)
                        {
                            case "tiny":
                                tiny = true;
                                break;
                        }
                    }
                }


                GuiToggleButton t = new GuiToggleButton(skin.Image(img_off), skin.Image(img_on));
                // Inside a function block every toggle becomes a window toggle, whatever type the
                // XML gives it.
                if (currentWindowFunction != null)
                {
                    type = "WindowFunction";
                }
                if (tiny)
                {
                    t.SetTinyFont();
                }
                t.X = x;
                t.Y = y;
                t.Text = txt;
                t.SetType(type);
                t.SetLinkId(linkId);
                // The colour string is passed on as written.
                if (color != "")
                {
                    t.SetTextColor(color);
                }
                // The EQ master switch binds to every filter already loaded, for all channels and
                // inputs.
                if (type == "EqualizerMasterSwitch")
                {
                    foreach (DataType dt in data)
                    {
                        if (dt is Filter)
                        {
                            t.ConnectData(dt);
                        }
                    }
                }
                else
                {
                    if (currentData != null)
                    {
                        t.ConnectData(currentData);
                    }
                }
                currentWidget.Add(t);
                // Initialised only after data is connected, so the toggle starts from the
                // connected values.
                t.InitFromConnectedData();
                if (currentWindowFunction != null)
                {
                    // Registers the toggle under the window name, so a later widget with that name
                    // can be shown and hidden by it. Two toggles in one function block throw here.
                    functionTable.Add(currentWindowFunction, t);
                }
                return t;
            }
            return null;
        }

        void xmlButtonHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (currentWidget != null)
            {
                string img_off = "";
                string img_on = "";
                string txt = "";
                string type = "";
                int x = 0;
                int y = 0;
                // repeat stays 0 when missing.
                int repeat = 0;
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "text")
                    {
                        txt = xml.Value;
                    }
                    if (xml.Name == "type")
                    {
                        type = xml.Value.Trim();
                    }
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "img_off")
                    {
                        img_off = xml.Value;
                    }
                    if (xml.Name == "img_on")
                    {
                        img_on = xml.Value;
                    }
                    if (xml.Name == "repeat")
                    {
                        repeat = Convert.ToInt32(xml.Value);
                    }
                }


                GuiButton b = new GuiButton(skin.Image(img_off), skin.Image(img_on));
                b.X = x;
                b.Y = y;
                b.Text = txt;
                b.Repeat = repeat;
                
                // What a button does depends on the function block it sits in. Outside one it only
                // binds to the current data.
                switch (currentFunctionType)
                {
                    // In a preset list only Load and Save buttons get a click action; a button of
                    // any other type does nothing when clicked.
                    case DeviceGuiFunctionType.PresetList:
                        switch (type)
                        {
                            case "Load":
                                b.Clicked += new EventHandler(showLoadPresetWindow);
                                break;
                            case "Save":
                                b.Clicked += new EventHandler(showSavePresetWindow);
                                break;
                        }
                        break;
                    // In a speaker or amplifier list, every button opens the list window, whatever
                    // its type.
                    case DeviceGuiFunctionType.SpeakerList:
                        b.Clicked += new EventHandler(showSpeakerWindow);
                        break;
                    case DeviceGuiFunctionType.AmplifierList:
                        b.Clicked += new EventHandler(showAmplifierWindow);
                        break;

                }

                currentWidget.Add(b);
                if (currentData != null)
                {
                    // The button also binds to the open data group, whatever click action it got.
                    b.ConnectData(currentData);
                }
            }
        }

        void xmlStatusHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (currentWidget != null)
            {
                string img_off = "";
                string img_on = "";
                string txt = "";
                int functionId = 0;
                int x = 0;
                int y = 0;
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "text")
                    {
                        txt = xml.Value;
                    }
                    if (xml.Name == "function")
                    {
                        functionId = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "img_off")
                    {
                        img_off = xml.Value;
                    }
                    if (xml.Name == "img_on")
                    {
                        img_on = xml.Value;
                    }
                }

                // functionId comes from the function attribute and is 0 when missing.
                GuiStatus s = new GuiStatus(skin.Image(img_off), skin.Image(img_on), functionId);
                s.X = x;
                s.Y = y;
                s.Text = txt;
                if (currentData != null)
                {
                    s.ConnectData(currentData);
                }
                currentWidget.Add(s);
            }
        }


        void xmlChannelswitchHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (currentWidget != null)
            {
                string img_off = "";
                string img_on = "";
                string img_highlight = "";
                int x = 0;
                int y = 0;
                // channel stays 0 when missing, and the switch is then not created.
                int channel = 0;
                bool useChannelName = true;
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "img_off")
                    {
                        img_off = xml.Value;
                    }
                    if (xml.Name == "img_on")
                    {
                        img_on = xml.Value;
                    }
                    if (xml.Name == "img_highlight")
                    {
                        img_highlight = xml.Value;
                    }
                    if (xml.Name == "channel")
                    {
                        channel = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "channelname")
                    {
                        useChannelName = Convert.ToBoolean(xml.Value);
                    }
                }

                // A channel switch needs a channel of 1 or higher. Without a highlight image it
                // falls back to the on image, and it binds to the output channel name when the
                // name is used.
                if (channel > 0)
                {
                    if (img_highlight == "")
                    {
                        img_highlight = img_on;
                    }
                    ChannelSwitch s = new ChannelSwitch(skin.Image(img_off), skin.Image(img_on), skin.Image(img_highlight), channel, useChannelName);
                    s.X = x;
                    s.Y = y;

                    if (useChannelName == true)
                    {
                        // Each output ChannelName with this channel is connected. Names declared
                        // after the switch are not.
                        foreach (ChannelName n in outputChannelNameList)
                        {
                            if (n.Channel == channel)
                            {
                                s.ConnectData(n);
                            }
                        }
                    }

                    currentWidget.Add(s);
                }
            }
        }

        void xmlLinkSwitchHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (currentWidget != null)
            {
                string img_off = "";
                string img_on = "";
                int x = 0;
                int y = 0;

                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "img_off")
                    {
                        img_off = xml.Value;
                    }
                    if (xml.Name == "img_on")
                    {
                        img_on = xml.Value;
                    }
                }


                // The switch receives the output count of the device.
                LinkSwitch l = new LinkSwitch(skin.Image(img_off), skin.Image(img_on), outputs);
                l.X = x;
                l.Y = y;
                // Binds to the current data even when null, so a link switch should sit inside a
                // data block.
                l.ConnectData(currentData);
                currentWidget.Add(l);
                if (currentLinkGroup != null)
                {
                    // Inside a linkgroup, the switch and the current data group are also
                    // registered with the group, which is published at the closing linkgroup tag.
                    currentLinkGroup.ConnectLinkSwitch(l);
                    currentLinkGroup.ConnectData(currentData);
                }
            }
        }

        void xmlEditHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (currentWidget != null)
            {
                string type = "";
                string img = "";
                int x = 0;
                int y = 0;
                double lower = 0.0;
                double upper = 0.0;
                double value = 0.0f;

                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                    {
                        x = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "y")
                    {
                        y = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "width")
                    {
                        int width = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "height")
                    {
                        int height = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "type")
                    {
                        type = xml.Value;
                    }
                    if (xml.Name == "img")
                    {
                        img = xml.Value.Trim();
                    }
                    if (xml.Name == "min")
                    {
                        lower = Convert.ToDouble(xml.Value, provider);
                    }
                    if (xml.Name == "max")
                    {
                        upper = Convert.ToDouble(xml.Value, provider);
                    }
                    if (xml.Name == "value")
                    {
                        value = (float)Convert.ToDouble(xml.Value, provider);
                    }
                }

                // The lower and upper limits are 0 when min or max is missing.
                GuiEdit e = new GuiEdit(lower, upper);
                e.X = x;
                e.Y = y;
                e.SetType(type);
                e.SetInitialValue(value);
                if (img != "")
                {
                    // The background image is set only when img is given.
                    e.bg = skin.Image(img);
                }
                if (currentData != null)
                {
                    e.ConnectData(currentData);
                }
                currentWidget.Add(e);
            }
        }

        /// <summary>
        /// One data tag creates a group of data types that later controls bind to. If any number or
        /// bool fails to parse, nothing is created and currentData stays as it was.
        /// </summary>
        void xmlDataHandler(XmlTextReader xml)
        {
            bool ok = true;

            // data type
            string type = "";
            string filter = "";

            // channel and index
            int channel = 0;
            int index = 0;

            int number = 0;

            // readback defaults to false, which clears Readback and Changed on the whole group
            // afterwards.
            bool readback = false;

            // The default frequency is 20 and the default maximum delay is 640.62 when the tag
            // gives neither.
            int freq = 20;

            // ampChannels and checkVoltage matter only to the first Controls tag.
            int ampChannels = 0;
            bool checkVoltage = false;

            double value = 0.0;
            int flags = 0;

            ChannelType channelType = ChannelType.Output;
            double maxDelay = 640.62;

            // Unknown attributes are ignored. A numeric attribute that fails to parse only sets ok
            // to false, so later attributes are still read.
            while (xml.MoveToNextAttribute())
            {
                switch (xml.Name)
                {
                    case "type":
                        type = xml.Value.Trim();
                        break;
                    case "channel":
                        try
                        {
                            channel = Convert.ToInt32(xml.Value.Trim());
                        }
                        catch
                        {
                            ok = false;
                        }
                        break;
                    case "index":
                        try
                        {
                            index = Convert.ToInt32(xml.Value.Trim());
                        }
                        catch
                        {
                            ok = false;
                        }
                        break;
                    case "number":
                        try
                        {
                            number = Convert.ToInt32(xml.Value.Trim());
                        }
                        catch
                        {
                            ok = false;
                        }
                        break;
                    // input and index share one variable. When a tag has both, whichever attribute
                    // comes later in the tag wins.
                    case "input":
                        try
                        {
                            index = Convert.ToInt32(xml.Value.Trim());
                        }
                        catch
                        {
                            ok = false;
                        }
                        break;
                    case "readback":
                        try
                        {
                            readback = Convert.ToBoolean(xml.Value.Trim());
                        }
                        catch
                        {
                            ok = false;
                        }
                        break;
                    case "filter":
                        filter = xml.Value.Trim();
                        break;
                    case "freq":
                        try
                        {
                            freq = Convert.ToInt32(xml.Value.Trim());
                        }
                        catch
                        {
                            ok = false;
                        }
                        break;
                    case "ampchannels":
                        try
                        {
                            ampChannels = Convert.ToInt32(xml.Value.Trim());
                        }
                        catch
                        {
                            ok = false;
                        }
                        break;
                    case "checkvoltage":
                        try
                        {
                            checkVoltage = Convert.ToBoolean(xml.Value.Trim());
                        }
                        catch
                        {
                            ok = false;
                        }
                        break;
                    case "value":
                        try
                        {
                            value = Convert.ToDouble(xml.Value.Trim(), provider);
                        }
                        catch
                        {
                            ok = false;
                        }
                        break;
                    case "flags":
                        try
                        {
                            flags = Convert.ToInt32(xml.Value.Trim());
                        }
                        catch
                        {
                            ok = false;
                        }
                        break;
                    // Only Special is recognised; any other value keeps Output. Only the Generator
                    // type uses channelType.
                    case "channel_type":
                        string ch = xml.Value.Trim();
                        if (ch == "Special")
                        {
                            channelType = ChannelType.Special;
                        }
                        break;
                    case "max_delay":
                        try
                        {
                            maxDelay = Convert.ToDouble(xml.Value.Trim(), provider);
                        }
                        catch
                        {
                            ok = false;
                        }
                        break;
                }

            }

            

            if (ok)
            {
                // Starts a new group even for an unknown type, so controls that follow bind to an
                // empty list.
                currentData = new List<DataType>();

                // Most types go through a dataAdd method; NetStat is handled inline.
                switch (type)
                {
                    case "AutoPowerSave":
                        dataAddAutoPowerSave();
                        break;

                    case "Volume":
                        dataAddVolume(channel);
                        break;

                    case "Routing":
                        dataAddRouting(channel, index);
                        break;

                    case "Filter":
                        dataAddFilter(channel, index, 2.0f, freq);
                        break;

                    case "Signals":
                        dataAddSignals();
                        break;

                    case "StackMate":
                        dataAddStackMate();
                        break;

                    case "PasswordLockStatus":
                        dataAddPasswordLockStatus();
                        break;

                    case "PasswordLockControl":
                        dataAddPasswordLockControl();
                        break;

                    case "SwitchConfiguration":
                        dataAddSwitchConfiguration(number);
                        break;

                    case "Controls":
                        dataAddControls(ampChannels, checkVoltage);
                        break;

                    case "OperatingTime":
                        dataAddOperatingTime();
                        break;

                    case "Xover":
                        dataAddXover(channel, index, filter, freq);
                        break;

                    case "Delay":
                        dataAddDelay(channel, maxDelay);
                        break;

                    case "Dynamic":
                        dataAddDynamic(channel);
                        break;

                    case "DynamicTime":
                        dataAddDynamicTime(channel);
                        break;

                    case "DynamicGain":
                        dataAddDynamicGain(channel);
                        break;

                    case "Gate":
                        dataAddGate(channel);
                        break;

                    case "GateTime":
                        dataAddGateTime(channel);
                        break;

                    case "Generator":
                        dataAddGenerator(channel, channelType);
                        break;

                    case "GeneratorSwitch":
                        dataAddGeneratorSwitch(channel);
                        break;

                    case "Speaker":
                        dataAddSpeaker(channel);
                        break;

                    case "Preset":
                        dataAddPreset(index);
                        break;

                    case "ChannelName":
                        dataAddChannelName(channel);
                        break;

                    case "Standby":
                        dataAddStandby();
                        break;

                    case "DisplayLight":
                        dataAddDisplayLight();
                        break;

                    case "Locks":
                        dataAddLocks();
                        break;

                    case "SlaveSub":
                        dataAddSlaveSub();
                        break;

                    case "SubLevel":
                        dataAddSubLevel();
                        break;

                    case "Mono":
                        dataAddMono();
                        break;

                    case "CardioidSwitch":
                        dataAddCardioidSwitch();
                        break;

                    case "Amplifier":
                        dataAddAmplifier(channel);
                        break;

                    case "BittnerAmpStatus":
                        dataAddBittnerAmpStatus();
                        break;

                    case "BittnerLoadImpedance":
                        dataAddBittnerLoadImpedance();
                        break;

                    case "BittnerAmpTemperature":
                        dataAddBittnerAmpTemperature();
                        break;

                    case "NetStat":
                        // NetStat goes only into the group, not into data, so the send loop and
                        // the reply handler never touch it. Controls bind to the status emulation
                        // object directly.
                        currentData.Add(Status.DataTypeEmulation);
                        break;

                    case "ErrorConfig":
                        dataAddErrorConfig(index);
                        break;

                    case "Relais":
                        dataAddRelais(index);
                        break;

                    case "FocusParameter":
                        dataAddFocusParameter(channel, index, value, flags);
                        break;

                    case "PositionSensor":
                        dataAddPositionSensor();
                        break;

                }

                if (currentData != null)
                {
                    // Groups inside a link tag are bound to the link button as well as to their
                    // own controls.
                    if (currentLinkButton != null)
                    {
                        currentLinkButton.ConnectData(currentData);
                    }

                    // The readback flag covers the whole group. A tag without readback="true"
                    // clears Readback and Changed, including the readback that speaker lists and
                    // the Bittner data types set when they were built.
                    foreach (DataType d in currentData)
                    {
                        d.Readback = readback;
                        if (readback)
                        {
                            d.Changed = true;
                        }
                        else
                        {
                            d.Changed = false;
                        }
                    }

                    // Window status toggles declared earlier pick up matching data as it is
                    // created, so data declared before a toggle is never bound to it.
                    foreach (GuiStatusToggle s in functionStatusToggles)
                    {
                        foreach (DataType d in currentData)
                        {
                            switch (s.FunctionType)
                            {
                                case FunctionStatusType.Equalizer:
                                    // Equalizer, Delay, Dynamic and Xover toggles take only output
                                    // channel entries. Routing and Generator toggles take entries
                                    // of any channel type.
                                    if (d is Filter && d.ChannelType == ChannelType.Output)
                                    {
                                        s.ConnectData(d);
                                    }
                                    break;
                                case FunctionStatusType.Routing:
                                    if (d is Routing)
                                    {
                                        s.ConnectData(d);
                                    }
                                    break;
                                case FunctionStatusType.Delay:
                                    if (d is SystemDelay && d.ChannelType == ChannelType.Output)
                                    {
                                        s.ConnectData(d);
                                    }
                                    break;
                                case FunctionStatusType.Dynamic:
                                    if (d is Dynamic || d is Gate)
                                    {
                                        if (d.ChannelType == ChannelType.Output)
                                        {
                                            s.ConnectData(d);
                                        }
                                    }
                                    break;
                                case FunctionStatusType.Generator:
                                    if (d is GeneratorSwitch || d is Generator)
                                    {
                                        s.ConnectData(d);
                                    }
                                    break;
                                case FunctionStatusType.Xover:
                                    if (d is Xover && d.ChannelType == ChannelType.Output)
                                    {
                                        s.ConnectData(d);
                                    }
                                    break;
                                case FunctionStatusType.Status:
                                    // A Status toggle binds Controls, Standby and BittnerAmpStatus
                                    // entries, in addition to the status emulation it received
                                    // when it was built.
                                    if (d is Controls || d is Standby || d is BittnerAmpStatus)
                                    {
                                        s.ConnectData(d);
                                    }
                                    break;
                            }

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Ends the group. Controls after the closing data tag, and outside another data tag, bind
        /// to nothing.
        /// </summary>
        void xmlDataEnd()
        {
            currentData = null;
        }

        /// <summary>
        /// Resets all function context, so toggles after the closing tag are ordinary toggles and
        /// buttons lose their list action.
        /// </summary>
        void xmlFunctionEnd()
        {
            currentWindowFunction = null;
            currentFunctionStatusType = FunctionStatusType.None;
            currentFunctionType = DeviceGuiFunctionType.None;
        }

        void xmlDeviceHandler(XmlTextReader xml)
        {
            // Only the first device tag is processed. A later one, for example from an included
            // template, cannot reset the counts or add the alias and speaker positions a second
            // time.
            if (deviceTag == false)
            {
                // All attributes are read before anything is built, so their order inside the tag
                // does not matter.
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "min_fw")
                    {
                        // A firmware version is accepted only in the three-part "a.b.c" form. Any
                        // other form is skipped without an error, while a part above 255 throws in
                        // Convert.ToByte and stops the device from loading.
                        string[] split = xml.Value.Split('.');
                        if (split.Length == 3)
                        {
                            byte[] fw = new byte[3];
                            fw[0] = Convert.ToByte(split[0]);
                            fw[1] = Convert.ToByte(split[1]);
                            fw[2] = Convert.ToByte(split[2]);
                            status.SetMinVersion(fw);
                        }
                    }
                    if (xml.Name == "class")
                    {
                        // The class attribute is parsed as hex, so "c00" becomes 0xc00, the value
                        // xmlWidgetHandler uses to turn off overlap.
                        deviceClass = Convert.ToInt32(xml.Value, 16);
                    }
                    if (xml.Name == "stackid")
                    {
                        stackId = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "stack_max")
                    {
                        stackMax = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "name")
                    {
                        deviceName = xml.Value;
                        status.SetDeviceName(xml.Value);
                    }
                    // Any addr_mode other than dec keeps bit-per-channel addressing.
                    if (xml.Name == "addr_mode")
                    {
                        if (xml.Value.Trim() == "dec")
                        {
                            decimalChannelAddressing = true;
                        }
                    }
                    // Non-numeric counts throw and stop the load.
                    if (xml.Name == "inputs")
                    {
                        inputs = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "outputs")
                    {
                        outputs = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "input_signal_index")
                    {
                        inputSignalIndex = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "input_channel_index")
                    {
                        inputChannelIndex = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "focus")
                    {
                        numFocusSpeaker = Convert.ToInt32(xml.Value);
                        if (numFocusSpeaker > 0)
                        {
                            isLineFocusDevice = true;
                        }
                    }
                    // Example: an idchange value of True with surrounding spaces passes after Trim
                    // and ToLower, while yes does not.
                    if (xml.Name == "idchange")
                    {
                        if (xml.Value.Trim().ToLower() == "true")
                        {
                            idChange = true;
                        }
                    }
                    if (xml.Name == "ipconfig")
                    {
                        if (xml.Value.Trim().ToLower() == "true")
                        {
                            ipConfig = true;
                            // IpConfig and MacAddr go straight into data, outside any group.
                            // xmlDataHandler therefore never changes their flags, and no data tag
                            // binds controls to them.
                            data.Add(new IpConfig(deviceAddr));
                            data.Add(new MacAddr(deviceAddr));
                        }
                    }
                }

                // deviceClass comes from a hex attribute and starts at 0, so this check fails only
                // when the XML gives a negative class. Until deviceTag is set, readXml ignores
                // every element except "device".
                if (deviceClass >= 0)
                {
                    deviceTag = true;

                    // An index of 0 means the XML gave none, and inputs then follow the outputs.
                    // With outputs="4", input signals start at 4 and input channels are numbered
                    // from 5 in decimal addressing.
                    if (inputSignalIndex == 0)
                    {
                        inputSignalIndex = outputs;
                    }

                    if (inputChannelIndex == 0)
                    {
                        inputChannelIndex = outputs;
                    }

                    // The alias, speaker positions and focus values are built here, after all
                    // attributes are read, because they depend on outputs and focus whatever the
                    // attribute order. Widgets created later read deviceAlias.Name, so a widget
                    // before the device tag would find no alias.
                    deviceAlias = new DeviceAlias(deviceAddr, deviceName);
                    deviceAlias.NewData += new EventHandler(deviceAlias_NewData);
                    deviceAlias.Readback = true;
                    deviceAlias.Changed = true;
                    data.Add(deviceAlias);

                    for (int i = 1; i <= outputs; i++)
                    {
                        // One SpeakerPosition per output, each queued for both readback and
                        // sending.
                        SpeakerPosition p = new SpeakerPosition(deviceAddr, i, 0, 0, 0);
                        p.Readback = true;
                        p.Changed = true;
                        data.Add(p);
                    }

                    if (isLineFocusDevice && numFocusSpeaker > 0)
                    {
                        // Focus values come in two groups, each with one delay and one gain entry
                        // per focus speaker. With focus="3" this adds 12 data types.
                        for (int i = 1; i <= 2; i++)
                        {
                            for (int j = 1; j <= numFocusSpeaker; j++)
                            {
                                data.Add(new FocusDelay(deviceAddr, i, j, 0.0));
                                data.Add(new FocusGainLine(deviceAddr, i, j, 0.0));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides every window except the main one and moves it to 10,10. NoPos is set so the next
        /// time it opens it uses that position.
        /// </summary>
        void currentWidget_ResetWindowPositions(object sender, EventArgs e)
        {
            foreach (GuiWidget w in widgets)
            {
                if (!w.IsMainWidget)
                {
                    w.Visible = false;
                    w.X = 10;
                    w.Y = 10;
                    w.NoPos = true;
                }
            }
        }

        public event DataCopyHandler CopyPaste;

        void widgetCopyPaste(object sender, DataCopyEventArgs e)
        {
            if (CopyPaste != null)
            {
                // Forwards the copy and paste request with the device, not the window, as sender.
                CopyPaste(this, e);
            }
        }

        void mainWidget_Close(object sender, EventArgs e)
        {
            // Setting Visible hides every window, sub-windows included, before MainWidgetClosed is
            // raised.
            Visible = false;
            if (MainWidgetClosed != null)
            {
                MainWidgetClosed(this, new EventArgs());
            }
        }

        public event EventHandler MainWidgetClosed;

        void showSpeakerWindow(object sender, EventArgs e)
        {
            bool link = true;

            if (link2ch != null)
            {
                // GetLink(0) gives the link state used for the whole speaker range.
                link = link2ch.GetLink(0);
            }

            // One group dialog covers all speaker channels when presets are linked and the link is
            // on, when the preset link is locked, or when there is only one channel. Without the
            // link data, the link counts as on.
            if ((linkedSpeakerPresets && link) || (lastSpeakerChannel == firstSpeakerChannel) || linkedSpeakerPresetsLocked)
            {
                List<GroupSpeakerPresetEntry> l = new List<GroupSpeakerPresetEntry>();
                // Example: speaker channels 1 to 4 give four entries, and the chosen preset number
                // is then loaded on each channel in turn.
                for (int i = firstSpeakerChannel; i <= lastSpeakerChannel; i++)
                {
                    l.Add(new GroupSpeakerPresetEntry(this, i));
                }
                // When the last channel is below the first, the list is empty and no dialog opens.
                if (l.Count > 0)
                {
                    GroupSpeakerPresets g = new GroupSpeakerPresets(l, dict);
                    if (g.ShowDialog() == DialogResult.OK)
                    {
                        foreach (GroupSpeakerPresetEntry s in l)
                        {
                            s.Device.LoadSpeakerPreset(s.Channel, g.PresetNumber);
                        }
                    }
                }
            }
            else
            {
                // Otherwise LoadSpeakerWindow receives the whole device and the dictionary.
                LoadSpeakerWindow loadSpeakerWindow = new LoadSpeakerWindow(this, dict);
                loadSpeakerWindow.ShowDialog();
            }
        }

        public void LoadSpeakerPreset(int channel, int presetNumber, byte companyId, ushort speakerId, ushort versionWord,
            string name, byte features)
        {
            // Channels outside the speaker range are ignored. The overload with only two arguments
            // sends zero IDs and an empty name.
            if (channel >= firstSpeakerChannel && channel <= lastSpeakerChannel)
            {
                foreach (DataType d in data)
                {
                    // Every matching preset entry gets the speaker IDs and the preset number
                    // through LoadSpeaker.
                    if (d is CurrentSpeakerPreset && d.Channel == channel)
                    {
                        (d as CurrentSpeakerPreset).LoadSpeaker(companyId, speakerId, versionWord, presetNumber);
                    }
                }

                foreach (DataType d in data)
                {
                    if (d is CurrentSpeakerPresetName && d.Channel == channel)
                    {
                        d.Readback = true;
                        ((CurrentSpeakerPresetName)d).Name = name;
                        ((CurrentSpeakerPresetName)d).SetSpeaker(companyId, speakerId, versionWord, features);
                        d.Readback = true;
                        // The name entry is marked for both sending and readback, so the send loop
                        // picks it up on its next pass.
                        d.Changed = true;
                    }
                }
            }
        }

        public void LoadSpeakerPreset(int channel, int presetNumber)
        {
            LoadSpeakerPreset(channel, presetNumber, 0, 0, 0, "", 0);
        }

        /// <summary>
        /// The speaker name for that preset is marked for readback, so the list shows the name as
        /// the device stores it.
        /// </summary>
        public void WriteSpeakerPreset(byte[] speakerData, int presetNumber)
        {
            // Without com the write is skipped, but the matching name is still marked for
            // readback.
            if (com != null)
            {
                com.Send(new WriteSpeakerPreset(deviceAddr, presetNumber, speakerData, 2, 0));
            }

            foreach (DataType d in data)
            {
                if (d is SpeakerPresetName && d.FunctionIndex == presetNumber)
                {
                    d.Readback = true;
                    d.Changed = true;
                }
            }
        }

        void showAmplifierWindow(object sender, EventArgs e)
        {
            LoadAmplifierWindow loadAmplifierWindow = new LoadAmplifierWindow(data, firstAmpChannel, lastAmpChannel);
            loadAmplifierWindow.UpdateList();
            if (loadAmplifierWindow.ShowDialog() == DialogResult.OK)
            {
                // Amplifier presets are sent only for channel ranges within 1 to 8, using bit
                // addressing: channel 3 sends 4. Afterwards every current amplifier preset is read
                // back.
                if (firstAmpChannel >= 1 && lastAmpChannel <= 8)
                {
                    for (int i = firstAmpChannel; i <= lastAmpChannel; i++)
                    {
                        // A preset number of 0 or less means no choice was made for that channel,
                        // and nothing is sent.
                        if (loadAmplifierWindow.GetPresetNr(i) > 0)
                        {
                            if (com != null)
                            {
                                com.Send(new LoadAmplifierPreset(deviceAddr, (int)(Math.Pow(2, i - 1)), loadAmplifierWindow.GetPresetNr(i), -1, 0));
                            }
                        }
                    }

                    // All amplifier preset entries are read back, including channels that got no
                    // new preset.
                    foreach (DataType d in data)
                    {
                        if (d is CurrentAmplifierPreset)
                        {
                            d.Readback = true;
                            d.Changed = true;
                        }
                    }
                }
            }
        }

        void showSavePresetWindow(object sender, EventArgs e)
        {
            // The dialog takes a list of devices. Here the list holds only this device, and each
            // device in it gets SavePreset.
            List<CalderixDevice> l = new List<CalderixDevice>();
            l.Add(this);
            GroupPreset p = new GroupPreset(l, GroupPreset.GroupPresetFunction.Save, dict);
            if (p.ShowDialog() == DialogResult.OK)
            {
                foreach (CalderixDevice d in l)
                {
                    // SavePreset ignores numbers up to 10, even after the dialog confirms.
                    d.SavePreset(p.PresetNumber, p.PresetName);
                }
            }
        }

        void showLoadPresetWindow(object sender, EventArgs e)
        {
            List<CalderixDevice> l = new List<CalderixDevice>();
            l.Add(this);
            GroupPreset p = new GroupPreset(l, GroupPreset.GroupPresetFunction.Load, dict);
            if (p.ShowDialog() == DialogResult.OK)
            {
                foreach (CalderixDevice d in l)
                {
                    // The readback of other values is started from the StartDataTypesReadback
                    // event of CurrentPreset, not here.
                    d.LoadPreset(p.PresetNumber);
                }
            }
        }

        /// <summary>
        /// Loading a preset reads back all device values except the preset itself, the speaker
        /// names and the generator, which therefore keep their local state.
        /// </summary>
        void currentPreset_StartDataTypesReadback(object sender, EventArgs e)
        {
            if (LoadingPreset != null)
            {
                // Listeners learn of the preset load before the readback starts.
                LoadingPreset(this, e);
            }
            foreach (DataType d in data)
            {
                if (!(d is CurrentPreset) && (!(d is CurrentSpeakerPresetName)) && (!(d is SpeakerPresetName)) && (!(d is Generator)) && (!(d is GeneratorSwitch)))
                {
                    d.StartReadback();
                }
            }
        }

        /// <summary>
        /// Starts once. The thread is a background thread, so it does not keep the program open.
        /// </summary>
        public void StartSendLoop()
        {
            if (sendLoopThread == null)
            {
                // bittner is set only during parsing, so the loop type is fixed once the
                // constructor has run.
                if (bittner)
                {
                    sendLoopThread = new System.Threading.Thread(sendLoopBittner);
                }
                else
                {
                    sendLoopThread = new System.Threading.Thread(sendLoop);
                }
                // The name carries the device address so that the threads of different devices can
                // be told apart.
                sendLoopThread.Name = String.Format("Send Loop Thread for Device {0}", deviceAddr);
                sendLoopThread.IsBackground = true;
                sendLoopThread.Start();
            }
        }


        /// <summary>
        /// Status data is sent once at start. After that, every 100 ms while the device queue has
        /// room, each changed value is sent. Nothing is sent while the status id is not 0 or the
        /// connection reports a fault.
        /// </summary>
        void sendLoop()
        {
            if (com != null)
            {
                // The status data goes out with com.Send(d, 1, 0), in list order, without any
                // Changed check.
                foreach (DataType d in statusData)
                {
                    com.Send(d, 1, 0);
                }

                while (run)
                {
                    // When the device queue is full, the pass is skipped and tried again after the
                    // sleep.
                    if (com.IsDeviceFifoReadyForNewCommands(deviceAddr))
                    {
                        foreach (DataType d in data)
                        {
                            // StatusOk and the status id are checked for each entry, so a fault in
                            // the middle of a pass stops the rest of that pass.
                            if (com.StatusOk() && d.Changed && Status.GetStatusId() == 0)
                            {
                                com.Send(d);
                            }

                        }
                    }
                    // The 100 ms pause limits how often changes are sent and how soon the loop
                    // sees run cleared.
                    Thread.Sleep(100);
                }
            }
        }

        void sendLoopBittner()
        {
            // bittnerStandby is created together with bittnerStatus, so a loop started for such a
            // device has both.
            if (com != null && bittnerStandby != null)
            {
                foreach (DataType d in statusData)
                {
                    com.Send(d, 1, 0);
                }

                while (run)
                {
                    // Here StatusOk is checked once per pass, together with the queue, rather than
                    // for each entry.
                    if (com.IsDeviceFifoReadyForNewCommands(deviceAddr) && com.StatusOk())
                    {
                        // While the amplifier's AC status is off, only the standby command is
                        // sent, so the amplifier can be switched on.
                        if (bittnerStatus.AmpAcStatus == true)
                        {
                            // With AC on, every changed entry is sent, as in sendLoop.
                            foreach (DataType d in data)
                            {
                                if (d.Changed && Status.GetStatusId() == 0)
                                {
                                    com.Send(d);
                                }
                            }
                        }
                        else
                        {
                            if (bittnerStandby.Changed)
                            {
                                com.Send(bittnerStandby);
                            }
                        }
                    }
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Filled from outside through AddSpeakerWidget; this class only stores and returns the
        /// list.
        /// </summary>
        List<GuiSpeakerWidget> speakerWidgets = new List<GuiSpeakerWidget>();

        public void AddSpeakerWidget(GuiSpeakerWidget speakerWidget)
        {
            speakerWidgets.Add(speakerWidget);
        }

        public List<GuiSpeakerWidget> SpeakerWidgets
        {
            get { return speakerWidgets; }
        }

        /// <summary>
        /// Stops receiving and lets the send loop finish before clearing the lists. If the thread
        /// does not end within 500 ms it is aborted. Removed events fire while the data still
        /// exists.
        /// </summary>
        public void PrepareToRemove()
        {
            // Removing the handler first stops replies from loading into data while it is cleared.
            // A new delegate for the same method removes the earlier subscription.
            com.DataReceived -= new DataReceivedEventHandler(com_DataReceived);
            // The send loop sees the flag on its next pass, normally within one 100 ms sleep.
            run = false;
            if (data != null)
            {
                foreach (DataType d in data)
                {
                    // Each entry announces its removal before the lists are cleared.
                    d.EmitRemoved();
                }
            }

            if (sendLoopThread != null)
            {
                if (sendLoopThread.Join(500) == false)
                {
                    sendLoopThread.Abort();
                }
            }

            // After this the object has no data and no windows, but it keeps its com and status
            // references.
            data.Clear();
            widgets.Clear();
        }
    }
}
