/*
 * Builds and runs the speaker view. It is a split window: the left side is a zoomable panel with
 * one widget per device output channel, and the right side holds a volume group, XML-defined
 * control groups and a tools widget. FeedSpeaker creates each speaker widget, finds the device
 * data for its channel and subscribes to its changes. Each selection change on the speaker panel
 * then reconnects the control groups to the marked widgets' data. Context menu entries and tool
 * buttons open dialogs for presets, the speaker database, routing and renaming, and each acts on
 * the marked widgets. Combining widgets into focus stacks or subarrays is checked against
 * on-screen geometry, recorded in a shared stack list and reported through the CombineSpeaker
 * event; Remove undoes a device's stacks and widgets.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Calderix.Communication;
using Calderix.Communication.Types;
using System.Xml;
using System.Drawing;
using System.IO;
using Calderix.SpeakerArray;
using static Calderix.SpeakerDatabase;
using CalveZa;
using System.Collections.Concurrent;
namespace Calderix.GUI
{
    /// <summary>
    /// Holds no devices of its own. The device dictionary is shared with the caller and is read on
    /// every lookup, and this class only adds handlers and widgets around those devices.
    /// </summary>
    public sealed class Speakers
    {
        /// <summary>
        /// Speaker widgets created by FeedSpeaker. They are searched by device address for
        /// positioning, stack release and removal. The list is locked where the removal and
        /// preset-change paths scan or change it.
        /// </summary>
        private List<GuiElementBase> elements;
        private List<GuiElementBase> osd;
        private GfxLoader skin;
        /// <summary>
        /// Control groups parsed from XML. Only groups that produced a widget are kept, and each
        /// one is rewired to the marked speakers' data on every selection change.
        /// </summary>
        private List<GroupFromXml> groupControls = new List<GroupFromXml>();
        private SplitContainer speakerViewSplit;
        private GuiPanel speakerPanel;
        private GuiPanel controlPanel;
        private GuiVolumeGroupWidget volume;
        /// <summary>
        /// Shared with the caller. Every device lookup in this class scans its values by
        /// Status.DeviceAddr; none uses the dictionary key.
        /// </summary>
        private ConcurrentDictionary<int, CalderixDevice> devices;
        private Dict dict;
        private GuiWidget widgetTools;
        public event SpeakerCombineEventHandler CombineSpeaker;
        /// <summary>
        /// One record per combined set made here or replayed. A device address found in any record
        /// blocks further combining of that device. A record is dropped when any of its member
        /// channels is released or its device is removed.
        /// </summary>
        private List<SpeakerCombineEventArgs> stacks = new List<SpeakerCombineEventArgs>();
        /// <summary>
        /// Presets already fed. It is used to ignore repeated FeedSpeaker calls, and
        /// combineSpeakers needs it to hold more than one entry.
        /// </summary>
        private List<CurrentSpeakerPresetName> speakerList = new List<CurrentSpeakerPresetName>();


        /// <summary>
        /// Next free grid slot for new or reset widgets. FeedSpeaker and ResetPositions share it,
        /// and ResetPositionCounter sets it back to the origin.
        /// </summary>
        private int iwx, iwy;
        /// <summary>
        /// Set by every subscribed device data change. This class never clears it, so the code that
        /// reads it must reset it.
        /// </summary>
        public bool RefreshRequest = true;
        /// <summary>
        /// Puts the given panel into the left half of a new split container that fills the parent
        /// form, then builds the control side. The right panel is the fixed one, so a resize only
        /// grows or shrinks the speaker side. With a parent 1600 wide the splitter starts at 1000,
        /// which leaves about 600 for the controls.
        /// </summary>
        public Speakers(Form parent, GuiPanel panel, ConcurrentDictionary<int,CalderixDevice> devices,Dict dict)
        {
            this.dict = dict;
            elements = new List<GuiElementBase>();
            osd = new List<GuiElementBase>();
            speakerPanel = panel;
            speakerPanel.MouseSelectionEnabled = true;
            speakerPanel.ZoomEnabled = true;
            this.devices = devices;

            skin = new GfxLoader();

            speakerPanel.SelectionChanged += new EventHandler(panel_SelectionChanged);

            speakerViewSplit = new SplitContainer();
            speakerViewSplit.Dock = DockStyle.Fill;
            speakerViewSplit.BorderStyle = BorderStyle.Fixed3D;
            speakerViewSplit.FixedPanel = FixedPanel.Panel2;
            speakerViewSplit.Orientation = Orientation.Vertical;

            speakerPanel.Parent = speakerViewSplit.Panel1;
            speakerPanel.MouseDown += new MouseEventHandler(speakerPanel_MouseDown);
            speakerViewSplit.Parent = parent;
            speakerViewSplit.SplitterDistance = parent.Width - 600;

            // Must run after dict, skin and speakerPanel are set. The groups read text and images,
            // and the final changeGroupControls call reads the panel's marked widgets.
            createGui(speakerViewSplit.Panel2);
        }
        /// <summary>
        /// Gives the speaker panel keyboard focus when it is clicked, so key input goes to it and
        /// not to the control panel.
        /// </summary>
        void speakerPanel_MouseDown(object sender, MouseEventArgs e)
        {
            speakerPanel.Select();
        }

        /// <summary>
        /// Returns the field itself, not a copy. The caller sees later combines and releases, and
        /// any change the caller makes also changes the duplicate checks used when combining.
        /// </summary>
        public List<SpeakerCombineEventArgs> GetSpeakerStacks()
        {
            return stacks;
        }

        /// <summary>
        /// Replays saved stacks through the silent combine path, using each record's own speaker
        /// list and distance. Existing records are kept, so a stack whose device address is already
        /// recorded is skipped by combineSpeakers. A successful replay stores a newly built record,
        /// not the object passed in.
        /// </summary>
        public void SetSpeakerStacks(List<SpeakerCombineEventArgs> stacks, SpeakerCombineTrigger trigger)
        {
            foreach (SpeakerCombineEventArgs e in stacks)
            {
                combineSpeakers(e.List,e.Distance, trigger);
            }
        }

        /// <summary>
        /// Builds the fixed-size control panel and places its parts. The x and y pairs lay the
        /// groups out on a grid: delay and crossover sit on the top row, and equalizer, graph and
        /// dynamics are stacked below in steps of 220. The last call connects the groups once to
        /// the starting selection.
        /// </summary>
        private void createGui(Control parent)
        {
            controlPanel = new GuiPanel(450, 900);
            controlPanel.Parent = parent;
            controlPanel.MouseDown += new MouseEventHandler(controlPanel_MouseDown);
            // Each time the control panel loses focus, it is fed a synthetic Escape key press
            // through KeyDownExternal.
            controlPanel.LostFocus += new EventHandler(panel_LostFocus);
            addVolumeGroup(controlPanel);
            addXmlGroup(controlPanel, "delayGroupCS.xml", 100, 0);
            addXmlGroup(controlPanel, "dynamicGroupCS.xml", 0,660);
            addXmlGroup(controlPanel, "xoverGroupCS.xml", 200, 0);
            addXmlGroup(controlPanel, "graphGroupCS.xml", 0, 440);
            addXmlGroup(controlPanel, "equalizerGroupCS.xml", 0, 220);
            createToolsWidget();
            changeGroupControls(this, new EventArgs());
        }
        /// <summary>
        /// Builds the tools widget with two columns of buttons that share one pair of images. The
        /// left column at x 10 holds sign, light on and light off, then rename and routing further
        /// down. The right column at x 140 holds speaker, load and save. Button captions and the
        /// title are localized texts looked up by number. The title is formatted with a count that
        /// starts at 0 and is rewritten by changeGroupControls.
        /// </summary>
        private void createToolsWidget() {
            widgetTools = new GuiWidget(skin.Image("widget260x220.png"), 0, 0);
            widgetTools.FixedWindow = true;
            Image btn100norm = skin.Image("btn_100_unpressed.png");
            Image btn100press = skin.Image("btn_100_pressed.png");
            GuiButton btnSign = new GuiButton(btn100norm, btn100press);
            btnSign.X = 10; btnSign.Y = 40;
            btnSign.Text = dict.Get(175);
            btnSign.Clicked +=new EventHandler(buttonSign_Clicked);

            GuiButton btnLightOn = new GuiButton(btn100norm, btn100press);
            btnLightOn.X = 10; btnLightOn.Y = 70;
            btnLightOn.Text = dict.Get(256);
            btnLightOn.Clicked += new EventHandler(buttonLightOn_Clicked);

            GuiButton btnLightOff = new GuiButton(btn100norm, btn100press);
            btnLightOff.X = 10; btnLightOff.Y = 100;
            btnLightOff.Text = dict.Get(257);
            btnLightOff.Clicked += new EventHandler(buttonLightOff_Clicked);

            GuiButton btnRenameChannels = new GuiButton(btn100norm, btn100press);
            btnRenameChannels.X = 10; btnRenameChannels.Y = 160;
            btnRenameChannels.Text = dict.Get(253);
            btnRenameChannels.Clicked += new EventHandler(menuItemRenameChannels_Click);

            GuiButton btnRouting = new GuiButton(btn100norm, btn100press);
            btnRouting.X = 10; btnRouting.Y = 190;
            btnRouting.Text = dict.Get(254);
            btnRouting.Clicked += new EventHandler(menuItemRouting_Click);
            
            GuiButton btnSpeaker = new GuiButton(btn100norm, btn100press);
            btnSpeaker.X = 140; btnSpeaker.Y = 40;
            btnSpeaker.Text = dict.Get(280);
            btnSpeaker.Clicked += new EventHandler(buttonSpeaker_Clicked);

            GuiButton btnLoadPreset = new GuiButton(btn100norm, btn100press);
            btnLoadPreset.X = 140; btnLoadPreset.Y = 70;
            btnLoadPreset.Text = dict.Get(176);
            btnLoadPreset.Clicked += new EventHandler(buttonLoadPreset_Clicked);

            GuiButton btnSavePreset = new GuiButton(btn100norm, btn100press);
            btnSavePreset.X = 140; btnSavePreset.Y = 100;
            btnSavePreset.Text = dict.Get(177);
            btnSavePreset.Clicked +=new EventHandler(buttonSavePreset_Clicked);


            
            widgetTools.Add(btnSign);

            widgetTools.Add(btnLightOn);
            widgetTools.Add(btnLightOff);
            widgetTools.Add(btnRouting);

            widgetTools.Add(btnSpeaker);
            widgetTools.Add(btnLoadPreset);
            widgetTools.Add(btnSavePreset);

            widgetTools.Add(btnRenameChannels);

            widgetTools.X = 300;
            widgetTools.Y = 0;
            widgetTools.Visible = true;
            widgetTools.Text = string.Format(dict.Get(279),0);
            controlPanel.Add(widgetTools);
        }

        void buttonSavePreset_Clicked(object sender, EventArgs e)
        {
            savePresets();
        }

        void buttonLoadPreset_Clicked(object sender, EventArgs e)
        {
            loadPresets();
        }

        /// <summary>
        /// Uses the database path, not the plain preset list that the context menu's Speaker entry
        /// opens.
        /// </summary>
        void buttonSpeaker_Clicked(object sender, EventArgs e)
        {
            changeSpeakerPresetsFromDatabase();
        }

        /// <summary>
        /// Turns the display light off on each marked speaker widget whose device exposed a
        /// DisplayLight. Other marked widgets are skipped.
        /// </summary>
        void buttonLightOff_Clicked(object sender, EventArgs e)
        {
            foreach (GuiWidget wdg in speakerPanel.MarkedWidgets)
            {
                if (wdg is GuiSpeakerWidget)
                {
                    GuiSpeakerWidget swdg = wdg as GuiSpeakerWidget;
                    if (swdg.DisplayLight != null)
                    {
                        swdg.DisplayLight.On = false;
                    }
                }
            }
        }

        /// <summary>
        /// Works like the off handler but sets On to true, using the same filter on marked speaker
        /// widgets with a DisplayLight.
        /// </summary>
        void buttonLightOn_Clicked(object sender, EventArgs e)
        {
            foreach (GuiWidget wdg in speakerPanel.MarkedWidgets)
            {
                if (wdg is GuiSpeakerWidget)
                {
                    GuiSpeakerWidget swdg = wdg as GuiSpeakerWidget;
                    if (swdg.DisplayLight != null)
                    {
                        swdg.DisplayLight.On = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sets Sign on the DisplayLight of each marked speaker widget that has one. Nothing in
        /// this class sets it back to false.
        /// </summary>
        void buttonSign_Clicked(object sender, EventArgs e)
        {
            foreach (GuiWidget wdg in speakerPanel.MarkedWidgets)
            {
                if (wdg is GuiSpeakerWidget)
                {
                    GuiSpeakerWidget swdg = wdg as GuiSpeakerWidget;
                    if (swdg.DisplayLight != null)
                    {
                        swdg.DisplayLight.Sign = true;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the single volume group that changeVolumeGroupControl rewires. Its title is
        /// formatted with count 0 until the first selection change rewrites it.
        /// </summary>
        private void addVolumeGroup(GuiPanel panel)
        {            
            volume = new GuiVolumeGroupWidget(skin, false, false, dict);
            volume.FixedWindow = true;
            volume.Visible = true;
            volume.SetMainWidget();
            volume.Text = string.Format(dict.Get(69), 0);
            panel.Add(volume);
        }

        /// <summary>
        /// Reads a named XML resource into a control group and places the group's widget at x, y. A
        /// missing resource throws, so every file named in createGui must exist. A group whose
        /// Widget comes back null is left out of groupControls and never gets selection updates or
        /// copy-paste relaying.
        /// </summary>
        private void addXmlGroup(GuiPanel panel, string filename, int x, int y)
        {
            Stream s = DeviceXmlResources.Data(filename);

            if (s == null)
                throw new Exception("Can't create group - missing data file " + filename);



                GroupFromXml group = new GroupFromXml(new XmlTextReader(s), skin, dict);

                if (group.Widget != null)
                {
                    group.Widget.X = x;
                    group.Widget.Y = y;
                    panel.Add(group.Widget);
                    group.Visible = true;
                    group.Widget.CopyPaste += new DataCopyHandler(widgetCopyPaste);
                    groupControls.Add(group);
                }
                // Closes the resource stream after parsing, whether or not a widget was produced.
                // An exception thrown while parsing skips this line.
                s.Close();
            

        }


        void panel_LostFocus(object sender, EventArgs e)
        {
            controlPanel.KeyDownExternal(new KeyEventArgs(Keys.Escape));
        }


        void controlPanel_MouseDown(object sender, MouseEventArgs e)
        {
            controlPanel.Select();
        }

        void Widget_Close(object sender, EventArgs e)
        {
            speakerPanel.Refresh();
        }

        public event DataCopyHandler CopyPaste;

        /// <summary>
        /// Relays copy and paste requests from any XML group, with this object as the sender. With
        /// no subscriber the request is dropped.
        /// </summary>
        void widgetCopyPaste(object sender,DataCopyEventArgs e)
        {
            if (CopyPaste != null)
            {
                CopyPaste.Invoke(this, e);
            }
        }

        /// <summary>
        /// Moves each unstacked widget of one device to the next grid slot, continuing from the
        /// shared counter. Stacked widgets keep their places, so the edge-to-edge geometry their
        /// combine relied on stays intact. Call ResetPositionCounter first to start again from the
        /// top left.
        /// </summary>
        public void ResetPositions(int deviceAddr)
        {
            foreach (GuiElementBase el in elements)
            {
                if (el is GuiSpeakerWidget)
                {
                    GuiSpeakerWidget wd = el as GuiSpeakerWidget;
                    if (wd.DeviceAddr == deviceAddr)
                    {
                        if (!wd.IsInStack)
                        {
                            wd.X = iwx;
                            wd.Y = iwy;
                            // Slots are 100 apart. After x 800 the next step gives 900, which is
                            // past 880, so the row wraps; that gives nine widgets per row. Rows
                            // wrap back to y 0 once y passes 3000.
                            iwx += 100;
                            if (iwx > 880)
                            {
                                iwx = 0;
                                iwy += 100;
                            }
                            if (iwy > 3000)
                            {
                                iwy = 0;
                            }
                        }
                    }
                }
            }
            speakerPanel.Refresh();
        }

        /// <summary>
        /// Breaks every combine that involves the given device. It releases each widget that
        /// StackedWith reports, raises one Delete event listing those widgets, then drops every
        /// stacks record that holds any released widget's address and channel. Records are
        /// collected first and removed afterwards because stacks cannot change while it is being
        /// enumerated.
        /// </summary>
        private void automaticStackRemove(int deviceAddr)
        {
            List<GuiSpeakerWidget> wdgs = new List<GuiSpeakerWidget>();
            lock (elements)
            {
                foreach (GuiElementBase element in elements)
                {
                    if (element is GuiSpeakerWidget)
                    {
                        GuiSpeakerWidget wdg = (GuiWidget)element as GuiSpeakerWidget;
                        if (wdg.StackedWith(deviceAddr))
                        {
                            wdg.Release();
                            // Keeps each released widget only once in the list passed to the
                            // event.
                            if (!wdgs.Contains(wdg))
                                wdgs.Add(wdg);
                        }
                    }
                }
            }

            if (wdgs.Count > 0 && CombineSpeaker != null)
            {
                CombineSpeaker.Invoke(this, new SpeakerCombineEventArgs(wdgs, SpeakerCombineEventArgsType.Delete, SpeakerCombineTrigger.Delete));
            }

            List<SpeakerCombineEventArgs> breakedCombine = new List<SpeakerCombineEventArgs>();
            foreach (GuiSpeakerWidget wdg in wdgs)
            {
                foreach (SpeakerCombineEventArgs r in stacks)
                {
                    foreach (CombinedSpeaker r2 in r.List)
                    {
                        if (r2.Id == wdg.DeviceAddr && r2.Channel == wdg.Channel && !breakedCombine.Contains(r))
                            breakedCombine.Add(r);
                    }
                }
            }
            foreach (SpeakerCombineEventArgs r in breakedCombine)
                stacks.Remove(r);
        }

        /// <summary>
        /// Removes a device's speakers in a fixed order. Stacks go first, while the device's
        /// widgets are still in elements and can be released. Then its presets leave speakerList so
        /// they can be fed again. Last, the widgets' data lists are cleared and the widgets are
        /// dropped from elements.
        /// </summary>
        public void Remove(int deviceAddr)
        {
            automaticStackRemove(deviceAddr);

            IsDeviceAddrSpeaker iddas = new IsDeviceAddrSpeaker(deviceAddr);

            lock(speakerList)
                speakerList.RemoveAll(iddas.Match);

            IsDeviceAddr ida = new IsDeviceAddr(deviceAddr);
            lock (elements)
            {
                foreach (GuiSpeakerWidget wdg in elements)
                {
                    if (wdg.DeviceAddr == deviceAddr)
                    {
                        // Empties the list FeedSpeaker built, so a group control that later
                        // connects this widget's MyData gets nothing from it.
                        wdg.MyData.Clear();
                    }
                }



                // Uses the GuiWidget address test, so any GuiWidget in the list with the same
                // address matches.
                elements.RemoveAll(ida.Match);
            }
        }
        /// <summary>
        /// A selection change rewires both the volume group and the XML groups to the newly marked
        /// widgets.
        /// </summary>
        void panel_SelectionChanged(object sender, EventArgs e)
        {
            changeVolumeGroupControl(sender, e);
            changeGroupControls(sender, e);
        }

        public void ResetPositionCounter()
        {
            iwx = 0;
            iwy = 0;
        }

        /// <summary>
        /// Creates the widget for one device output channel, unless this preset was already fed. It
        /// places the widget on the next grid slot and builds its status icon, level bar, mute
        /// button and name text. It then scans every device with the same address for data on this
        /// channel. Only parts whose data was found are added. Finally the widget is registered
        /// with the panel, its device and the elements list.
        /// </summary>
        public void FeedSpeaker(CurrentSpeakerPresetName speaker, int deviceClass, int stackId, int stackMax, string preName)
        {
            // A preset already in speakerList is ignored, so repeated calls for the same preset
            // add nothing.
            if (!speakerList.Contains(speaker))
            {

                lock (speakerList)
                    speakerList.Add(speaker);

                // A fresh loader supplies the images for this widget, separate from the skin
                // field.
                GfxLoader skin = new GfxLoader();

                GuiSpeakerWidget widget = new GuiSpeakerWidget(skin.Image("speaker_widget.png"), skin.Image("speaker_widget_highlight.png"), speaker, deviceClass, stackId, stackMax, preName,dict);

                // Preset changes go to speaker_NewData, which turns stack features on or off for
                // the stacked widget on this channel.
                speaker.NewData += new EventHandler(speaker_NewData);
                // StorePosition is off while the start slot is set and on again afterwards. Only
                // later moves go through the widget's position storing.
                widget.StorePosition = false;
                widget.X = iwx;
                widget.Y = iwy;
                widget.StorePosition = true;
                iwx += 100;
                if (iwx > 880)
                {
                    iwx = 0;
                    iwy += 100;
                }
                if (iwy > 3000)
                {
                    iwy = 0;
                }                


                // Three states keyed 0, 1 and 2, each using one image for both of its pictures.
                // Several status sources are connected to this toggle further down, but it is only
                // added to the widget when a device status was found.
                GuiStatusToggle statusToggle = new GuiStatusToggle(new Dictionary<int, StatusToggleState>()
                { 
                        {(int)0,new StatusToggleState(0, skin.Image("icon_speaker_gray.png"), skin.Image("icon_speaker_gray.png"))},
                        {(int)1,new StatusToggleState(1, skin.Image("icon_speaker_orange.png"), skin.Image("icon_speaker_orange.png"))},
                        {(int)2,new StatusToggleState(2, skin.Image("icon_speaker_red.png"), skin.Image("icon_speaker_red.png"))}
                    },
                FunctionStatusType.Status);
                statusToggle.DrawBorder = false;
                statusToggle.CatchNoMouse = true;
                statusToggle.SetIsGroup();
                statusToggle.X = 8; statusToggle.Y = 45;


                // Six images with rising thresholds. The bar reads the Signals data at index
                // Channel minus 1, so channel 1 reads entry 0.
                List<GuiLedBarImage> ledImages = new List<GuiLedBarImage>();
                ledImages.Add(new GuiLedBarImage(skin.Image("signal0.png"), -200));
                ledImages.Add(new GuiLedBarImage(skin.Image("signal1.png"), -50));
                ledImages.Add(new GuiLedBarImage(skin.Image("signal2.png"), -20));
                ledImages.Add(new GuiLedBarImage(skin.Image("signal3.png"), -10));
                ledImages.Add(new GuiLedBarImage(skin.Image("signal4.png"), 0));
                ledImages.Add(new GuiLedBarImage(skin.Image("signal5.png"), 12));
                GuiLedBar ledBar = new GuiLedBar(null, ledImages, speaker.Channel - 1);
                ledBar.X = 23; ledBar.Y = 43;

                // Added to the widget only when an output Volume for this channel exists. In that
                // case it is connected and initialized from that Volume at once.
                GuiToggleButton mute = new GuiToggleButton(skin.Image("btn_on_gray_unpressed.png"), skin.Image("btn_on_green_pressed.png"));
                mute.X = 56; mute.Y = 67;
                mute.SetIsGroup();

                GuiText text = new GuiText("");
                text.X = 5; text.Y = 83;
                text.Width = 90;

                Volume volume = null;
                Signals signals = null;
                ComDeviceStatus status = null;
                Controls controls = null;
                Standby standby = null;
                BittnerAmpStatus bittnerAmpStatus = null;
                ChannelName channelName = null;
                SpeakerPosition position = null;

                // Collects the per-channel data handed to the control groups and to renameChannel:
                // the output Volume, ChannelName, Filter, SystemDelay, Xover, Dynamic,
                // DynamicGain, DynamicTime, Gate and GateTime items whose channel matches.
                // Device-wide items such as Controls, Standby, Signals and DisplayLight stay out
                // of it.
                List<DataType> myData = new List<DataType>();

                // Scans all devices instead of doing a keyed lookup. A device counts when its
                // status address equals the preset's, and each such device also receives the
                // widget through AddSpeakerWidget.
                foreach (CalderixDevice device in devices.Values)
                {
                    if (device.Status.DeviceAddr == speaker.DeviceAddr)
                    {
                        status = device.Status;
                        widget.Status = device.Status;

                        device.AddSpeakerWidget(widget);

                        // Every matched item gets d_NewData, so a change on the device-wide items
                        // or on this channel's items sets RefreshRequest. The type tests are
                        // separate ifs, so when several items match one test, the last one seen is
                        // the one kept in the local reference.
                        foreach (DataType o in device.Data)
                        {
                            if (o is Controls)
                            {
                                controls = (o as Controls);
                                o.NewData += new EventHandler(d_NewData);
                            }
                            if (o is BittnerAmpStatus)
                            {
                                bittnerAmpStatus = (o as BittnerAmpStatus);
                                o.NewData += new EventHandler(d_NewData);
                            }
                            if (o is Standby)
                            {
                                standby = o as Standby;
                                o.NewData += new EventHandler(d_NewData);
                            }

                            if (o is Volume && o.ChannelType == ChannelType.Output && o.Channel == speaker.Channel)
                            {
                                myData.Add(o);
                                volume = o as Volume;
                                o.NewData += new EventHandler(d_NewData);
                            }
                            if (o is Signals)
                            {
                                signals = o as Signals;
                                o.NewData += new EventHandler(d_NewData);
                            }
                            if (o is ChannelName && o.ChannelType == ChannelType.Output && o.Channel == speaker.Channel)
                            {
                                myData.Add(o);
                                channelName = o as ChannelName;
                                widget.OutputChannelName = o as ChannelName;
                                o.NewData += new EventHandler(d_NewData);
                            }
                            // Matched on channel number only, without the output channel type test
                            // the other per-channel items use, and not put into myData.
                            if (o is SpeakerPosition && o.Channel == speaker.Channel)
                            {
                                position = o as SpeakerPosition;
                                o.NewData += new EventHandler(d_NewData);
                            }
                            if (o is Filter && o.ChannelType == ChannelType.Output && o.Channel == speaker.Channel)
                            {
                                myData.Add(o);
                                o.NewData += new EventHandler(d_NewData);
                            }
                            if (o is SystemDelay && o.ChannelType == ChannelType.Output && o.Channel == speaker.Channel)
                            {
                                myData.Add(o);
                                widget.Delay = o as SystemDelay;
                                o.NewData += new EventHandler(d_NewData);
                            }


                            if (o is Xover && o.ChannelType == ChannelType.Output && o.Channel == speaker.Channel)
                            {
                                myData.Add(o);
                                o.NewData += new EventHandler(d_NewData);
                            }

                            if (o is Dynamic && o.ChannelType == ChannelType.Output && o.Channel == speaker.Channel)
                            {
                                myData.Add(o);
                                o.NewData += new EventHandler(d_NewData);
                            }

                            if (o is DynamicGain && o.ChannelType == ChannelType.Output && o.Channel == speaker.Channel)
                            {
                                myData.Add(o);
                                widget.DynamicGain = o as DynamicGain;
                                o.NewData += new EventHandler(d_NewData);
                            }

                            if (o is DynamicTime && o.ChannelType == ChannelType.Output && o.Channel == speaker.Channel)
                            {
                                myData.Add(o);
                                o.NewData += new EventHandler(d_NewData);
                            }

                            if (o is Gate && o.ChannelType == ChannelType.Output && o.Channel == speaker.Channel)
                            {
                                myData.Add(o);
                                o.NewData += new EventHandler(d_NewData);
                            }

                            if (o is GateTime && o.ChannelType == ChannelType.Output && o.Channel == speaker.Channel)
                            {
                                myData.Add(o);
                                o.NewData += new EventHandler(d_NewData);
                            }

                            if (o is DisplayLight)
                            {
                                widget.DisplayLight = o as DisplayLight;
                                o.NewData += new EventHandler(d_NewData);
                            }
                        }
                    }
                }



                // Assigned even when empty, so renameChannel and the group controls always have a
                // list to read.
                widget.MyData = myData;

                if (volume != null)
                {
                    mute.ConnectData(volume);
                    mute.InitFromConnectedData();
                    widget.Add(mute);
                    widget.Volume = volume;
                }

                if (signals != null)
                {
                    ledBar.ConnectData(signals);
                    widget.Add(ledBar);
                }

                // The status toggle is added only when a device status exists. Controls, standby
                // and amp status are connected to it afterwards; without a status they are
                // connected to a toggle that is never shown.
                if (status != null)
                {
                    statusToggle.ConnectData((DataType)status.DataTypeEmulation);
                    widget.Add(statusToggle);
                }

                if (controls != null)
                {
                    statusToggle.ConnectData(controls);
                }

                if (standby != null)
                {
                    statusToggle.ConnectData((DataType)standby);
                }

                // The text starts with the current channel name and stays connected to the
                // ChannelName for later updates.
                if (channelName != null)
                {
                    text.ConnectData(channelName);
                    text.Text = channelName.Name;
                    widget.Add(text);
                }

                if (bittnerAmpStatus != null)
                {
                    statusToggle.ConnectData(bittnerAmpStatus);
                }

                if (position != null)
                {
                    widget.ConnectPosition(position);
                }

                // Context menu clicks on the widget go to element_ContextMenuClicked, which acts
                // on the clicked widget or on the whole marked set.
                widget.ContextMenuClicked += new ContextMenuEventHandler(element_ContextMenuClicked);
                speakerPanel.Add(widget);

                
                // Added last and under the lock, so the removal and preset-change handlers only
                // see a fully built widget.
                lock (elements)
                {
                    elements.Add(widget);
                }
            }


        }

        /// <summary>
        /// A data change only sets the flag; repainting is left to the code that polls
        /// RefreshRequest.
        /// </summary>
        void d_NewData(object sender, EventArgs e)
        {
            RefreshRequest = true;
        }

        public void Refresh()
        {
            speakerViewSplit.Refresh();
            // Mono's Refresh does not reach the split's grandchildren, the two panels.
            speakerPanel.Refresh();
            controlPanel.Refresh();
        }

        /// <summary>
        /// Runs when a fed preset changes. It finds the stacked widget with that preset's address
        /// and channel and sets the stack features of its delay and dynamic gain. They are enabled
        /// if the widget is ValidForSubArray and its status id equals Status.Ok, and disabled if it
        /// is not valid. A valid widget with any other status is left as it was.
        /// </summary>
        void speaker_NewData(object sender, EventArgs e)
        {
            CurrentSpeakerPresetName preset = (sender as CurrentSpeakerPresetName);

            if (preset != null)
            {
                lock (elements)
                {
                    foreach (GuiElementBase el in elements)
                    {
                        if (el is GuiSpeakerWidget)
                        {
                            GuiSpeakerWidget gsw = (GuiWidget)el as GuiSpeakerWidget;
                            if (gsw.DeviceAddr == preset.DeviceAddr && gsw.Channel == preset.Channel && gsw.IsInStack)
                            {
                                if (gsw.ValidForSubArray)
                                {
                                    if (gsw.Status.GetStatusId() == (int)Status.Ok)
                                    {
                                        if (gsw.Delay != null)
                                            gsw.Delay.EnableStack();
                                        if (gsw.DynamicGain != null)
                                            gsw.DynamicGain.EnableStack();
                                    }
                                }
                                else
                                {
                                    if (gsw.Delay != null)
                                        gsw.Delay.DisableStack();
                                    if (gsw.DynamicGain != null)
                                        gsw.DynamicGain.DisableStack();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches widget context menu entries by name. Only clicks from speaker widgets are
        /// handled, and an unknown name does nothing. Rename acts on the clicked widget; every
        /// other entry acts on the current marked set.
        /// </summary>
        void element_ContextMenuClicked(object sender, ContextMenuEventArgs e)
        {


            if (sender is GuiSpeakerWidget)
            {
                GuiSpeakerWidget wdg = (sender as GuiSpeakerWidget);

                switch (e.Name)
                {
                    case "Load":
                        loadPresets();
                        break;

                    case "Save":
                        savePresets();
                        break;

                    case "Speaker":
                        changeSpeakerPresets();
                        break;

                    case "SpeakerDatabase":
                        changeSpeakerPresetsFromDatabase();
                        break;
                    case "Rename":
                        renameChannel(wdg);
                        break;

                    case "Group":
                        groupSelectedSpeakers();
                        break;
                    case "UnGroup":
                        unGroupSpeakers();
                        break;
                    case "Combine":
                        combineSelectedSpeakers();
                        break;
                    case "Release":
                        releaseCombinedSpeakers();
                        break;
                    case "Database":
                        // Opens the upload dialog with no preselected speaker data.
                        showSpeakerDatabase(null);
                        break;
                    case "Routing":
                        menuItemRouting_Click(sender, e);
                        break;

                }
            }
        }
        /// <summary>
        /// Distinct device addresses of the marked speaker widgets, sorted ascending. Two channels
        /// of one device give one entry, so preset load and save reach each device once.
        /// </summary>
        private List<int> getDeviceAddrList()
        {
            List<int> list = new List<int>();
            foreach (var wdg in speakerPanel.MarkedWidgets)
            {
                if (wdg is GuiSpeakerWidget)
                {
                    if (!list.Contains((wdg as GuiSpeakerWidget).DeviceAddr))
                        list.Add((wdg as GuiSpeakerWidget).DeviceAddr);
                }
            }
            list.Sort();
            return list;
        }
        /// <summary>
        /// One entry per marked speaker widget, keeping several entries for a device with several
        /// marked channels, because speaker presets are applied per channel. The device is found by
        /// address and is null if none matches.
        /// </summary>
        private List<GroupSpeakerPresetEntry> getDeviceAddrListSpeakerPresets()
        {
            List<GroupSpeakerPresetEntry> cs = new List<GroupSpeakerPresetEntry>();
            foreach (var wdg in speakerPanel.MarkedWidgets)
            {
                if (wdg is GuiSpeakerWidget)
                {
                    cs.Add(new GroupSpeakerPresetEntry(deviceFromDeviceAddr((wdg as GuiSpeakerWidget).DeviceAddr),(wdg as GuiSpeakerWidget).Channel));
                }
            }

            return cs;
        }

        /// <summary>
        /// Loads a speaker preset number, chosen in a dialog, onto every marked channel. If any
        /// device reports zero speaker presets, the dialog is not opened and a message is shown
        /// instead; it names only the last such device found. With nothing marked, nothing happens.
        /// </summary>
        private void changeSpeakerPresets()
        {
            List<GroupSpeakerPresetEntry> cs = getDeviceAddrListSpeakerPresets();
            bool noSpeakerPresets = false;
            String noPresetList = "";
            foreach (GroupSpeakerPresetEntry c in cs)
            {
                if (c.Device.SpeakerPresetCount == 0)
                {
                    noSpeakerPresets = true;
                    noPresetList = c.Device.Alias.Name;
                }
            }
            

            if (noSpeakerPresets)
            {
                MessageBox.Show(String.Format(dict.Get(195),noPresetList),dict.Get(194), MessageBoxButtons.OK,MessageBoxIcon.Information);
            }
            else
            {
                if (cs.Count > 0)
                {
                    GroupSpeakerPresets f = new GroupSpeakerPresets(cs,dict);
                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        foreach (GroupSpeakerPresetEntry c in cs)
                        {
                            c.Device.LoadSpeakerPreset(c.Channel,f.PresetNumber);
                        }
                    }
                }
            }
        }

       /// <summary>
       /// Chooses a speaker from the database file and applies it to every marked channel. Checks
       /// run in this order. First, if some device's preset names are not fully downloaded, the
       /// user may stop. Next comes a notice if a device with a known version older than 2.10.3 is
       /// marked, then a notice if a device has no speaker presets. Finally the database file must
       /// exist.
       /// </summary>
       private void changeSpeakerPresetsFromDatabase()
        {
            List<GroupSpeakerPresetEntry> cs = getDeviceAddrListSpeakerPresets();
            bool downloadSpeakerNames = false;
            bool usePresetNames = false;
            bool noSpeakerPresets = false;
            string noPresetList = "";
            foreach (GroupSpeakerPresetEntry c in cs)
            {
                VersionInfo ds = new VersionInfo(c.Device.Status.VersionString);
                VersionInfo next = new VersionInfo(2, 10, 3);

                // Only a device whose version is set can trigger this notice; an unset version
                // counts as new enough.
                if (ds < next && c.Device.Status.VersionIsSet)
                {
                    usePresetNames = true;

                }

                if (!c.Device.SpeakerPresetNamesReady)
                    downloadSpeakerNames = true;
                
                if (c.Device.SpeakerPresetCount == 0)
                {
                    noSpeakerPresets = true;
                    noPresetList = c.Device.Alias.Name;
                }
            }

            // Answering No ends the command. Yes continues even though some names are missing.
            if(downloadSpeakerNames)
                if (MessageBox.Show(dict.Get(197), dict.Get(196), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;

            if (usePresetNames)
            {
                MessageBox.Show(dict.Get(199),dict.Get(198),MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (noSpeakerPresets)
            {
                MessageBox.Show(String.Format(dict.Get(195), noPresetList), dict.Get(194), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                if (cs.Count > 0)
                {
                    string filename = "speaker.dat";
                        string fullFilename;
                     // The database sits in a fixed vendor-named folder under the user's local
                     // application data, in a Speaker subfolder.
                     String subDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + System.IO.Path.DirectorySeparatorChar + "Calderix Audio AG" + System.IO.Path.DirectorySeparatorChar + "Speaker";
                    fullFilename = subDir + System.IO.Path.DirectorySeparatorChar + filename;

                    if (File.Exists(fullFilename))
                    {
                            
                        // One device class per marked channel, duplicates included, passed to the
                        // database dialog.
                        List<UInt16> classes = new List<UInt16>();
                        foreach (GroupSpeakerPresetEntry c in cs)
                        {
                            classes.Add(c.Device.Status.GetDeviceClassWithHw());
                        }
                        

                        SpeakerDatabaseForm sf = new SpeakerDatabaseForm(fullFilename,classes,dict);

                        if (sf.ShowDialog() == DialogResult.OK)
                        {
                            Dictionary<int, int> ids = new Dictionary<int, int>();
                            bool channelsWithoutPreset = false;
                            bool nameListNotComplete = false;
                            bool ampFailure = false;
                            // For each channel, searches the device's SpeakerPresetName items for
                            // one whose company, speaker id and version word all equal the chosen
                            // speaker's. The first match gives spkNr.
                            foreach (GroupSpeakerPresetEntry c in cs)
                            {
                                int spkNr = 0;
                                foreach (DataType o in c.Device.Data)
                                {

                                    SpeakerPresetName spkp = o as SpeakerPresetName;
                                    if (spkp != null)
                                    {
                                        if (sf.Speaker != null && spkp.CompanyId == sf.Speaker.Company && spkp.SpeakerId == sf.Speaker.Id && spkp.VersionWord == sf.Speaker.VersionWord)
                                        {
                                            spkNr = spkp.Nr;
                                            break;
                                        }
                                    }
                                }

                                // Only a positive number counts as found. Only the first channel
                                // of a device stores its number in ids, keyed by device address.
                                if (spkNr > 0)
                                {
                                    int devAddr = c.Device.Status.DeviceAddr;
                                    if (!ids.ContainsKey(devAddr))
                                        ids.Add(devAddr, spkNr);
                                }
                                else
                                {
                                    channelsWithoutPreset = true;
                                }

                                if (!c.Device.SpeakerPresetNamesReady)
                                    nameListNotComplete = true;

                                // Status id 2 on any marked device sets ampFailure, which skips
                                // the question about missing presets.
                                if (c.Device.Status.GetStatusId() == 2)
                                {
                                    ampFailure = true;
                                }
                            }
                            
                            // If some channel lacks the chosen speaker, all names are loaded and
                            // no device has status 2, the user is asked whether to open the upload
                            // dialog with that speaker. Answering No loads nothing. In every other
                            // case each channel gets the preset number stored in ids, or 0 when
                            // its device had no match, together with the chosen speaker's company,
                            // id, version, name and features.
                            if (channelsWithoutPreset && !ampFailure && !nameListNotComplete)
                            {
                                if (!nameListNotComplete)
                                if (MessageBox.Show(dict.Get(201),dict.Get(200),MessageBoxButtons.YesNo, MessageBoxIcon.Question)== DialogResult.Yes)
                                {
                                    showSpeakerDatabase(sf.Speaker);
                                    return;
                                }
                            }
                            else
                            {
                                foreach (GroupSpeakerPresetEntry c in cs)
                                {
                                    if (c != null)
                                    {
                                        int devAddr = c.Device.Status.DeviceAddr;
                                        int speakerNr = 0;
                                        if (ids.ContainsKey(devAddr))
                                            speakerNr = ids[devAddr];

                                        c.Device.LoadSpeakerPreset(c.Channel, speakerNr, sf.Speaker.Company, sf.Speaker.Id, sf.Speaker.VersionWord, sf.Speaker.Name, sf.Speaker.Features);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("speaker database not found","Error");
                    }
                }
            }
        }

        

        /// <summary>
        /// Loads one device preset on every distinct marked device. Addresses with no matching
        /// device are skipped, and nothing opens when no speaker is marked.
        /// </summary>
        private void loadPresets()
        {
            List<int> addr = getDeviceAddrList();
            if (addr.Count > 0)
            {
                List<CalderixDevice> devs = new List<CalderixDevice>();
                foreach (int a in addr)
                {
                    CalderixDevice d = deviceFromDeviceAddr(a);
                    if (d != null)
                    {
                        devs.Add(d);
                    }
                }
                GroupPreset gp = new GroupPreset(devs, GroupPreset.GroupPresetFunction.Load,dict);
                if (gp.ShowDialog() == DialogResult.OK)
                {
                    foreach (CalderixDevice d in devs)
                    {
                        d.LoadPreset(gp.PresetNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the preset number and name from the dialog on every distinct marked device, with
        /// the same selection rules as loadPresets.
        /// </summary>
        private void savePresets()
        {
            List<int> addr = getDeviceAddrList();
            if (addr.Count > 0)
            {
                List<CalderixDevice> devs = new List<CalderixDevice>();
                foreach (int a in addr)
                {
                    CalderixDevice d = deviceFromDeviceAddr(a);
                    if (d != null)
                    {
                        devs.Add(d);
                    }
                }
                GroupPreset gp = new GroupPreset(devs, GroupPreset.GroupPresetFunction.Save, dict);
                if (gp.ShowDialog() == DialogResult.OK)
                {
                    foreach (CalderixDevice d in devs)
                    {
                        d.SavePreset(gp.PresetNumber,gp.PresetName);
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan by status address. The first match wins, and null means no device has that
        /// address.
        /// </summary>
        private CalderixDevice deviceFromDeviceAddr(int deviceAddr)
        {
            foreach (CalderixDevice d in devices.Values)
            {
                if (d.Status.DeviceAddr == deviceAddr)
                    return d;
            }
            return null;
        }

        /// <summary>
        /// Calls UnGroup on every marked speaker widget without checking group membership, then
        /// repaints.
        /// </summary>
        private void unGroupSpeakers()
        {
            foreach (var wdg in speakerPanel.MarkedWidgets)
            {
                if (wdg is GuiSpeakerWidget)
                {
                    (wdg as GuiSpeakerWidget).UnGroup();
                }
            }

            speakerPanel.Refresh();
        }

        /// <summary>
        /// A group needs at least two marked speaker widgets. Each member receives the same list of
        /// all members.
        /// </summary>
        private void groupSelectedSpeakers()
        {
            
            List<GuiSpeakerWidget> cs = new List<GuiSpeakerWidget>();
            foreach (var wdg in speakerPanel.MarkedWidgets)
            {
                if (wdg is GuiSpeakerWidget)
                {
                    cs.Add(wdg as GuiSpeakerWidget);
                }
            }

            if (cs.Count > 1)
            {
                foreach (GuiSpeakerWidget wdg in cs)
                {
                    wdg.Group(cs);
                }
                speakerPanel.Refresh();
            }

        }

        /// <summary>
        /// Rebuilds groups from saved device and channel pairs by matching against all widgets on
        /// the panel, not just marked ones. A saved group with fewer than two widgets present, for
        /// example after a device is gone, is skipped. The panel is not repainted here.
        /// </summary>
        public void LoadSpeakerGroups(List<DeviceChannelGroup> groupedSpeakers)
        {
            foreach (DeviceChannelGroup g1 in groupedSpeakers)
            {
                List<GuiSpeakerWidget> newGroup = new List<GuiSpeakerWidget>();
                foreach (var wdg in speakerPanel.AllWidgets)
                {
                    if (wdg is GuiSpeakerWidget)
                    {
                        GuiSpeakerWidget wdg2 = wdg as GuiSpeakerWidget;

                        foreach (DeviceChannel dc in g1.GroupList)
                        {
                            if (dc.Device == wdg2.DeviceAddr && dc.Channel == wdg2.Channel)
                                newGroup.Add(wdg2);
                        }
                    }
                }

                if (newGroup.Count > 1)
                {
                    foreach (GuiSpeakerWidget wdg in newGroup)
                    {
                        wdg.Group(newGroup);
                    }
                }
            }
        }


        /// <summary>
        /// Opens the upload dialog for the distinct devices behind the marked widgets, optionally
        /// preselecting a speaker. Unlike the database path, the version check here does not test
        /// VersionIsSet. The old-version and no-preset notices each block the dialog.
        /// </summary>
        private void showSpeakerDatabase(CalderixSpeakerData speakerData)
        {
            List<CalderixDevice> devs = new List<CalderixDevice>();
            bool usePresetNames = false;
            bool noSpeakerPresets = false;
            String noPresetList = "";
            foreach (var wdg in speakerPanel.MarkedWidgets)
            {
                if (wdg is GuiSpeakerWidget)
                {
                    GuiSpeakerWidget wdg2 = wdg as GuiSpeakerWidget;
                    foreach (CalderixDevice d in devices.Values)
                    {
                        if (d.Status.DeviceAddr == wdg2.DeviceAddr)
                        {
                            if (!devs.Contains(d))
                            {
                                devs.Add(d);
                                VersionInfo ds = new VersionInfo(d.Status.VersionString);
                                VersionInfo next = new VersionInfo(2, 10, 3);

                                if (ds < next)
                                {
                                    usePresetNames = true;
                                }
                                if (d.SpeakerPresetCount == 0)
                                {
                                    noSpeakerPresets = true;
                                    noPresetList = d.Alias.Name;
                                }
                            }
                        }
                    }
                }
            }

            if (usePresetNames)
            {
                MessageBox.Show(dict.Get(199), dict.Get(198), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (noSpeakerPresets)
            {
                MessageBox.Show(String.Format(dict.Get(195), noPresetList), dict.Get(194), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                SpeakerUpload su = new SpeakerUpload(devs, speakerData, dict);
                su.ShowDialog();
            }
        }

        /// <summary>
        /// After the user confirms, releases every marked speaker widget and raises one Release
        /// event listing them. It then drops each stacks record that holds any released widget's
        /// address and channel, so those devices can be combined again.
        /// </summary>
        private void releaseCombinedSpeakers()
        {
            if (MessageBox.Show(dict.Get(203), dict.Get(202), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                List<GuiSpeakerWidget> wdgs = new List<GuiSpeakerWidget>();
                foreach (var wdg in speakerPanel.MarkedWidgets)
                {
                    if (wdg is GuiSpeakerWidget)
                    {
                        (wdg as GuiSpeakerWidget).Release();
                        if (!wdgs.Contains((wdg as GuiSpeakerWidget)))
                            wdgs.Add((wdg as GuiSpeakerWidget));
                    }
                }
                if (wdgs.Count > 0 && CombineSpeaker != null)
                {
                    CombineSpeaker.Invoke(this, new SpeakerCombineEventArgs(wdgs, SpeakerCombineEventArgsType.Release, SpeakerCombineTrigger.Release));
                }

                List<SpeakerCombineEventArgs> breakedCombine = new List<SpeakerCombineEventArgs>();
                foreach (GuiSpeakerWidget wdg in wdgs)
                {
                    foreach (SpeakerCombineEventArgs r in stacks)
                    {
                        foreach (CombinedSpeaker r2 in r.List)
                        {
                            if (r2.Id == wdg.DeviceAddr && r2.Channel == wdg.Channel && !breakedCombine.Contains(r))
                                breakedCombine.Add(r);
                        }
                    }
                }
                foreach (SpeakerCombineEventArgs r in breakedCombine)
                    stacks.Remove(r);
                speakerPanel.Refresh();


            }
        }

        /// <summary>
        /// Replays a stored stack with distance 0 and the Restore trigger. The subarray path needs
        /// a distance above 0.5, so only focus stacks can be rebuilt this way.
        /// </summary>
        public void RestoreStack(List<CombinedSpeaker> stack)
        {
            combineSpeakers(stack, 0,SpeakerCombineTrigger.Restore);
        }

        /// <summary>
        /// Silent combine used for restore and replay. It runs the same kinds of checks as
        /// combineSelectedSpeakers but shows no messages, and any failed check just ends the call.
        /// Widgets are found across the whole panel by address and channel, not by selection.
        /// </summary>
        private void combineSpeakers(List<CombinedSpeaker> stack, double distance, SpeakerCombineTrigger trigger)
        {
            List<GuiSpeakerWidget> cs = new List<GuiSpeakerWidget>();
            foreach (GuiWidget wdg in speakerPanel.AllWidgets)
            {
                if (wdg is GuiSpeakerWidget)
                {
                    bool devFound = false;
                    GuiSpeakerWidget wdg2 = wdg as GuiSpeakerWidget;
                    foreach (CombinedSpeaker s in stack)
                    {
                        if (s.Id == wdg2.DeviceAddr && s.Channel == wdg2.Channel)
                        {
                        devFound = true;
                        }
                    }
                    if (devFound)
                        cs.Add(wdg2);
                }
            }
            // Needs at least two fed presets and two matching widgets. A widget that is already
            // stacked, or a device address present in any stacks record, stops the combine.
            if (speakerList.Count > 1 && cs.Count > 1)
            {
                bool gstack = false;
                bool failure = false;
                bool needDb = false;
                foreach (GuiSpeakerWidget wdg in cs)
                {
                    if (wdg.IsInStack)
                        gstack = true;
                    if (wdg.Text == "loading..." && wdg.StackId == 0)
                        needDb = true;

                    // Matches on device address only, so one combined channel of a device blocks
                    // every other channel of the same device.
                    foreach (SpeakerCombineEventArgs g in stacks)
                    {
                        foreach (CombinedSpeaker s in g.List)
                        {
                            if (s.Id == wdg.DeviceAddr)
                            {
                                failure = true;
                            }
                        }
                    }
                }
                if (!gstack && !failure)
                {
                    // Takes StackId and StackMax from the last widget with a positive StackId. The
                    // set is a focus stack only if every widget has that same StackId. Otherwise
                    // the subarray checks run; the user path reports an error in that case
                    // instead.
                    bool focusStackExists = false;
                    int focusStackId = 0;
                    int focusStackMax = 0;
                    foreach (GuiSpeakerWidget wdg in cs)
                    {
                        if (wdg.StackId > 0)
                        {
                            focusStackId = wdg.StackId;
                            focusStackMax = wdg.StackMax;
                            focusStackExists = true;
                        }
                    }

                    foreach (GuiSpeakerWidget wdg in cs)
                    {
                        if (wdg.StackId != focusStackId)
                            focusStackExists = false;
                    }

                    if (focusStackExists)
                    {
                        bool focusFailure = false;
                        // Focus stack rule: no more widgets than StackMax, all at one X, and each
                        // one directly above the previous when sorted by Y.
                        if (cs.Count <= focusStackMax)
                        {
                            int x = cs[0].X;
                            foreach (GuiSpeakerWidget wdg in cs)
                            {
                                if (wdg.X != x)
                                    focusFailure = true;
                            }

                            cs.Sort(sortSpeakerY);
                            GuiSpeakerWidget last = null;
                            foreach (GuiSpeakerWidget wdg in cs)
                            {
                                if (last != null)
                                {
                                    // Sorted by Y descending, each next widget must end where the
                                    // previous one starts. With height 100 and Y values 200, 100
                                    // and 0, 200 equals 100 plus 100 and 100 equals 0 plus 100, so
                                    // the column passes.
                                    if (last.Y != wdg.Y + wdg.Height)
                                        focusFailure = true;
                                }
                                last = wdg;
                            }

                            if (!focusFailure)
                            {
                                foreach (GuiSpeakerWidget wdg in cs)
                                {
                                    wdg.Combine(cs);
                                }
                                // The stack is recorded in stacks only when a CombineSpeaker
                                // handler is attached; without one it also stays out of later
                                // duplicate checks.
                                if (CombineSpeaker != null)
                                {
                                    SpeakerCombineEventArgs s = new SpeakerCombineEventArgs(cs, SpeakerCombineEventArgsType.CreateFocusStack,trigger);
                                    stacks.Add(s);
                                    CombineSpeaker.Invoke(this, s);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Subarray rule: every widget has the first one's Text and DeviceClass,
                        // they form a single column or row, and neighbours touch edge to edge.
                        bool failureSubarray = false;
                        string speakerTextCheck = cs[0].Text;
                        int devClassCheck = cs[0].DeviceClass;
                        foreach (GuiSpeakerWidget wdg in cs)
                        {
                            if (wdg.Text != speakerTextCheck || wdg.DeviceClass != devClassCheck)
                                failureSubarray = true;
                        }
                        if (!failureSubarray)
                        {
                            // Compares neighbours in their current order. If all widgets share
                            // both X and Y, the column test is used.
                            bool combineV = true;
                            bool combineH = true;
                            GuiSpeakerWidget lastWdg = null;
                            foreach (GuiSpeakerWidget wdg in cs)
                            {
                                if (lastWdg != null)
                                {
                                    if (lastWdg.Y != wdg.Y)
                                        combineH = false;
                                    if (lastWdg.X != wdg.X)
                                        combineV = false;
                                }
                                lastWdg = wdg;
                            }

                            if (combineV)
                            {
                                cs.Sort(sortSpeakerY);
                                GuiSpeakerWidget last = null;
                                foreach (GuiSpeakerWidget wdg in cs)
                                {
                                    if (last != null)
                                    {
                                        if (last.Y != wdg.Y + wdg.Height)
                                            failureSubarray = true;
                                    }
                                    last = wdg;
                                }
                            }
                            else if (combineH)
                            {
                                cs.Sort(sortSpeakerX);
                                GuiSpeakerWidget last = null;
                                foreach (GuiSpeakerWidget wdg in cs)
                                {
                                    if (last != null)
                                    {
                                        // Sorted by X ascending, each widget must start where the
                                        // previous one ends. With width 100, X values 0, 100 and
                                        // 200 pass, while 0, 100 and 250 fail.
                                        if (last.X != wdg.X - wdg.Width)
                                            failureSubarray = true;
                                    }
                                    last = wdg;
                                }

                            }
                            else
                            {
                                failureSubarray = true;
                            }
                            // The distance must lie strictly between 0.5 and 30, so a value of 0,
                            // as RestoreStack passes, never combines.
                            if (!failureSubarray && distance > 0.5 && distance < 30)
                            {
                                foreach (GuiSpeakerWidget wdg in cs)
                                {
                                    wdg.Combine(cs);
                                    // Stack features are turned on only if no member still showed
                                    // the loading text with StackId 0.
                                    if(!needDb)
                                    {
                                        if (wdg.Delay != null)
                                            wdg.Delay.EnableStack();
                                        if (wdg.DynamicGain != null)
                                            wdg.DynamicGain.EnableStack();
                                    }
                                }
                                if (CombineSpeaker != null)
                                {
                                    // Subarray records are built with the distance constructor and
                                    // carry no trigger.
                                    SpeakerCombineEventArgs s = new SpeakerCombineEventArgs(cs, SpeakerCombineEventArgsType.CreateSubArray, distance);
                                    stacks.Add(s);
                                    CombineSpeaker.Invoke(this, s);
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// User-driven combine of the marked speaker widgets, with a message for each rule that
        /// fails. Checks run in this order: loading state, device already recorded in a stack,
        /// widget already stacked, then the focus stack or subarray rules, and for subarrays the
        /// distance dialog last. The panel is repainted at the end whenever at least two speakers
        /// were marked.
        /// </summary>
        private void combineSelectedSpeakers()
        {
            List<GuiSpeakerWidget> cs = new List<GuiSpeakerWidget>();
            foreach (var wdg in speakerPanel.MarkedWidgets)
            {
                if (wdg is GuiSpeakerWidget)
                {
                    cs.Add(wdg as GuiSpeakerWidget);
                }
            }

            if (cs.Count > 1)
            {
                bool gstack = false;
                bool failure = false;
                bool needDb = false;
                foreach (GuiSpeakerWidget wdg in cs)
                {
                    if (wdg.IsInStack)
                        gstack = true;
                    if (wdg.Text == "loading..." && wdg.StackId == 0)
                        needDb = true;

                    foreach (SpeakerCombineEventArgs g in stacks)
                    {
                        foreach (CombinedSpeaker s in g.List)
                        {
                            if (s.Id == wdg.DeviceAddr)
                            {
                                failure = true;
                            }
                        }
                    }
                }

                // This notice does not stop the combine; the checks after it still run.
                if (needDb)
                {
                    MessageBox.Show(dict.Get(205), dict.Get(204));
                }
                if (failure)
                {
                    MessageBox.Show(dict.Get(207), dict.Get(206));
                }
                else if (gstack)
                {
                    MessageBox.Show(dict.Get(209), dict.Get(208));
                }
                else
                {
                    bool focusStackExists = false;
                    int focusStackId = 0;
                    int focusStackMax = 0;
                    foreach (GuiSpeakerWidget wdg in cs)
                    {
                        if (wdg.StackId > 0)
                        {
                            focusStackId = wdg.StackId;
                            focusStackMax = wdg.StackMax;
                            focusStackExists = true;
                        }
                    }

                    // Any marked widget with a positive StackId selects the focus path. A widget
                    // with a different StackId, including 0, is then an error instead of falling
                    // through to the subarray rules.
                    if (focusStackExists)
                    {
                        bool focusFailure = false;
                        foreach (GuiSpeakerWidget wdg in cs)
                        {
                            if (wdg.StackId != focusStackId)
                                focusFailure = true;
                        }

                        // Mixed StackIds are refused first, then too many widgets. With StackMax
                        // 4, five marked widgets are refused before any geometry check.
                        if (focusFailure)
                            MessageBox.Show(dict.Get(211),dict.Get(210));
                        else if (cs.Count > focusStackMax)
                            MessageBox.Show(String.Format(dict.Get(315), focusStackMax), dict.Get(212));
                        else
                        {

                            int x = cs[0].X;
                            foreach (GuiSpeakerWidget wdg in cs)
                            {
                                if (wdg.X != x)
                                    focusFailure = true;
                            }



                            cs.Sort(sortSpeakerY);
                            GuiSpeakerWidget last = null;
                            foreach (GuiSpeakerWidget wdg in cs)
                            {
                                if (last != null)
                                {
                                    if (last.Y != wdg.Y + wdg.Height)
                                        focusFailure = true;
                                }
                                last = wdg;
                            }

                            if (focusFailure)
                                MessageBox.Show(dict.Get(215),dict.Get(214));
                            else
                            {
                                foreach (GuiSpeakerWidget wdg in cs)
                                {
                                    wdg.Combine(cs);
                                }
                                if (CombineSpeaker != null)
                                {
                                    SpeakerCombineEventArgs s = new SpeakerCombineEventArgs(cs, SpeakerCombineEventArgsType.CreateFocusStack,SpeakerCombineTrigger.User);
                                    stacks.Add(s);
                                    CombineSpeaker.Invoke(this, s);
                                }
                            }
                        }
                    }
                    else
                    {
                        // failureSingle starts true. It is cleared when a member is still loading
                        // or when the first widget is ValidForSubArray; only the first widget's
                        // ValidForSubArray is read.
                        bool failureSubarray = false;
                        bool failureSingle = true;
                        string speakerTextCheck = cs[0].Text;
                        int devClassCheck = cs[0].DeviceClass;
                        foreach (GuiSpeakerWidget wdg in cs)
                        {
                            if (wdg.Text != speakerTextCheck || wdg.DeviceClass != devClassCheck)
                                failureSubarray = true;
                        }
                        if (needDb)
                        {
                            failureSingle = false;
                        }
                        else if (cs[0].ValidForSubArray)
                            failureSingle = false;


                        if (failureSubarray)
                            MessageBox.Show(dict.Get(217),dict.Get(216));
                        else if (failureSingle)
                        {
                            MessageBox.Show(dict.Get(219),dict.Get(218));
                        }
                        else
                        {
                            bool combineV = true;
                            bool combineH = true;
                            GuiSpeakerWidget lastWdg = null;
                            foreach (GuiSpeakerWidget wdg in cs)
                            {
                                if (lastWdg != null)
                                {
                                    if (lastWdg.Y != wdg.Y)
                                        combineH = false;
                                    if (lastWdg.X != wdg.X)
                                        combineV = false;
                                }
                                lastWdg = wdg;
                            }

                            if (combineV)
                            {
                                cs.Sort(sortSpeakerY);
                                GuiSpeakerWidget last = null;
                                foreach (GuiSpeakerWidget wdg in cs)
                                {
                                    if (last != null)
                                    {
                                        if (last.Y != wdg.Y + wdg.Height)
                                            failureSubarray = true;
                                    }
                                    last = wdg;
                                }
                            }
                            else if (combineH)
                            {
                                cs.Sort(sortSpeakerX);
                                GuiSpeakerWidget last = null;
                                foreach (GuiSpeakerWidget wdg in cs)
                                {
                                    if (last != null)
                                    {
                                        if (last.X != wdg.X - wdg.Width)
                                            failureSubarray = true;
                                    }
                                    last = wdg;
                                }

                            }
                            else
                            {
                                failureSubarray = true;
                            }
                            if (failureSubarray)
                                MessageBox.Show(dict.Get(221),dict.Get(220));
                            else
                            {
                                SpeakerDistance sd = new SpeakerDistance(dict);
                                if (sd.ShowDialog() == DialogResult.OK)
                                {
                                    double distance = sd.Distance;
                                    // The dialog accepts 0.6 to 20 inclusive, a narrower range
                                    // than the 0.5 to 30 exclusive window the replay path allows.
                                    if (distance < 0.6 || distance > 20)
                                        MessageBox.Show(dict.Get(223), dict.Get(222));
                                    else
                                    {
                                        // needDb is recomputed against localized text number 154,
                                        // not the literal loading text used above. It decides
                                        // whether stack features are turned on.
                                        needDb = false;
                                        foreach (GuiSpeakerWidget wdg in cs)
                                        {
                                            if (wdg.Text == dict.Get(154) && wdg.StackId == 0)
                                                needDb = true;
                                        }

                                        foreach (GuiSpeakerWidget wdg in cs)
                                        {
                                            wdg.Combine(cs);
                                            if (!needDb)
                                            {
                                                if (wdg.Delay != null)
                                                    wdg.Delay.EnableStack();
                                                if (wdg.DynamicGain != null)
                                                    wdg.DynamicGain.EnableStack();
                                            }
                                        }
                                        if (CombineSpeaker != null)
                                        {
                                            SpeakerCombineEventArgs s = new SpeakerCombineEventArgs(cs, SpeakerCombineEventArgsType.CreateSubArray, distance);
                                            stacks.Add(s);
                                            CombineSpeaker.Invoke(this, s);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                speakerPanel.Refresh();
            }
        }

        /// <summary>
        /// Orders by Y descending, so the widget with the largest Y comes first.
        /// </summary>
        private static int sortSpeakerY(GuiSpeakerWidget wdg1, GuiSpeakerWidget wdg2)
        {
            return wdg2.Y.CompareTo(wdg1.Y);
        }
        /// <summary>
        /// Orders by X ascending, so the leftmost widget comes first.
        /// </summary>
        private static int sortSpeakerX(GuiSpeakerWidget wdg1, GuiSpeakerWidget wdg2)
        {
            return wdg1.X.CompareTo(wdg2.X);
        }

        /// <summary>
        /// Renames through the ChannelName in the widget's MyData. FeedSpeaker only puts this
        /// channel's output ChannelName there; when there is none, the command does nothing.
        /// </summary>
        private void renameChannel(GuiSpeakerWidget wdg)
        {
            ChannelName wname = null;
            foreach (DataType d in wdg.MyData)
            {
                if (d is ChannelName)
                    wname = d as ChannelName;
            }


            if (wname != null)
            {
                EditName renameFrm = new EditName(wname.Name,dict);
                if (renameFrm.ShowDialog() == DialogResult.OK)
                {
                    wname.Name = renameFrm.NewName;
                }
            }
        }

        /// <summary>
        /// Rewires each XML group to the marked widgets. Every group is reset first, even hidden
        /// ones. Each visible group then connects the MyData and graph data of every marked speaker
        /// widget, gets the marked count, and initializes from what is connected. The tools title
        /// update and a repaint follow.
        /// </summary>
        private void changeGroupControls(object sender, EventArgs e)
        {
            foreach (GroupFromXml g in groupControls)
            {
                g.ResetConnectedData();

                if (g.Visible)
                {
                    GuiSpeakerWidget wdg = null;
                    foreach (var wdg1 in speakerPanel.MarkedWidgets)
                    {
                        wdg = wdg1 as GuiSpeakerWidget;
                        if (wdg != null)
                        {
                            g.ConnectData(wdg.MyData);
                            g.ConnectGraphData(wdg.MyData);
                        }
                    }
                        // The count covers all marked widgets, including any that are not speaker
                        // widgets.
                        g.SetCount(speakerPanel.MarkedWidgets.Count);
                        g.InitFromConnectedData();
                }
            }
            if (widgetTools != null)
                widgetTools.Text = String.Format(dict.Get(279),speakerPanel.MarkedWidgets.Count);
            controlPanel.Refresh();
        }

        /// <summary>
        /// Uses the same reset, connect and initialize order as the XML groups, connecting each
        /// marked speaker's Volume. The title shows the number of marked widgets.
        /// </summary>
        private void changeVolumeGroupControl(object sender, EventArgs e)
        {
            volume.Text = "Volume";

            volume.ResetConnectedData();

            foreach (GuiWidget wdg in speakerPanel.MarkedWidgets)
            {
                if (wdg is GuiSpeakerWidget)
                {
                    volume.ConnectData((wdg as GuiSpeakerWidget).Volume);
                }
            }
            volume.Text = "Volume (" + speakerPanel.MarkedWidgets.Count + ")";

            volume.InitFromConnectedData();

        }
        /// <summary>
        /// Predicate for removing one device address's presets from speakerList; null entries never
        /// match.
        /// </summary>
        private class IsDeviceAddrSpeaker
        {

            public IsDeviceAddrSpeaker(int deviceAddr)
            {
                this.deviceAddr = deviceAddr;
            }

            private int deviceAddr;

            public Predicate<CurrentSpeakerPresetName> Match
            {
                get { return this.IsMatch; }
            }

            private bool IsMatch(CurrentSpeakerPresetName element)
            {
                if (element == null)
                    return false;

                if (element.DeviceAddr == deviceAddr)
                    return true;

                return false;
            }
        }
        /// <summary>
        /// Predicate for removing one device address's entries from elements; anything that is not
        /// a GuiWidget never matches.
        /// </summary>
        private class IsDeviceAddr
        {
            public IsDeviceAddr(int deviceAddr)
            {
                this.deviceAddr = deviceAddr;
            }

            private int deviceAddr;

            public Predicate<GuiElementBase> Match
            {
                get { return this.IsMatch; }
            }

            private bool IsMatch(GuiElementBase element)
            {
                if (!(element is GuiWidget))
                    return false;

                if ((element as GuiWidget).DeviceAddr == deviceAddr)
                    return true;

                return false;
            }
        }

        #region ContextMenu
        /// <summary>
        /// Builds one routing entry per marked speaker that has an output ChannelName. Each entry
        /// gathers its device's Routing items on the same channel number, whatever their channel
        /// type, along with the device name, alias name and signals. The dialog opens even with no
        /// entries.
        /// </summary>
        private void menuItemRouting_Click(object sender, EventArgs e)
        {
            List<GroupRouting.GroupRoutingChannel> speakers = new List<GroupRouting.GroupRoutingChannel>();
            foreach (GuiWidget wdg in speakerPanel.MarkedWidgets)
            {
                GuiSpeakerWidget sc = wdg as GuiSpeakerWidget;
                if (sc != null)
                {
                    ChannelName name = sc.OutputChannelName;
                    if (name != null)
                    {
                        List<Routing> routing = new List<Routing>();

                        CalderixDevice dev = deviceFromDeviceAddr(sc.DeviceAddr);


                        foreach (DataType d in dev.Data)
                        {
                            
                            if (d.Channel == sc.Channel)
                                if (d is Routing)
                                    routing.Add(d as Routing);
                        }
                        String deviceName = dev.Status.DeviceName;
                        DeviceAlias alias = dev.Alias;
                        speakers.Add(new GroupRouting.GroupRoutingChannel(name, name.DeviceAddr,deviceName, alias.Name, routing,dev.Signals));
                    }
                }
            }

            GroupRouting gr = new GroupRouting(speakers,dict);
            gr.ShowDialog();
        }
        /// <summary>
        /// Builds one rename entry per marked speaker that has an output ChannelName and whose
        /// device has an alias. Widgets without either are left out, and the dialog opens even when
        /// the list is empty.
        /// </summary>
        private void menuItemRenameChannels_Click(object sender, EventArgs e)
        {
            List<GroupChannelRename.GroupChannelRenameChannel> speakers = new List<GroupChannelRename.GroupChannelRenameChannel>();
            foreach (GuiWidget wdg in speakerPanel.MarkedWidgets)
            {
                GuiSpeakerWidget sc = wdg as GuiSpeakerWidget;
                if (sc != null)
                {
                    ChannelName name = sc.OutputChannelName;
                    if (name != null)
                    {
                        CalderixDevice dev = deviceFromDeviceAddr(sc.DeviceAddr);

                        String deviceName = dev.Status.DeviceName;

                        DeviceAlias alias = dev.Alias;

                        if(alias != null)
                            speakers.Add(new GroupChannelRename.GroupChannelRenameChannel(name.DeviceAddr,deviceName,alias,name));

                    }
                }
            }

            GroupChannelRename gr = new GroupChannelRename(speakers,dict);
            gr.ShowDialog();
        }

        #endregion
    }
}
