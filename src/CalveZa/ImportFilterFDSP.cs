/*
 * Loads a settings file for a DSP device and turns it into a list of DataType entries, in one of
 * two modes. The constructor reads the whole file into memory, replaces every comma byte with a
 * period, and passes a forward-only XmlTextReader to readPreset or readProject. Both modes go
 * through readData, which hands each known section element to a reader that consumes that section
 * up to its end tag. Those readers append to the shared data list, so in project mode each
 * device's entries land in its own list. The shared currentDevice field also collects window
 * layouts, but only while a project device is being read.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;

using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.GUI;

namespace CalveZa
{
    /// <summary>
    /// Every result is stored in the protected fields of LoadFileBase. Callers check CheckFailed
    /// before using Data or Devices.
    /// </summary>
    class ImportFilterFDSP : LoadFileBase
    {
        public Dictionary<int, XmlTextReader> FocusData = new Dictionary<int, XmlTextReader>();

        /// <summary>
        /// Each reader drops any element whose channel is outside 1 to 6. The channel default of 0
        /// therefore also drops elements that have no channel attribute.
        /// </summary>
        private const int minChannel = 1;
        private const int maxChannel = 6;

        private LoadFileMode mode;

        /// <summary>
        /// Used only to build the ImportSelectDevice dialog when a project device's alias does not
        /// settle its class.
        /// </summary>
        private Dict dict;

        /// <summary>
        /// Not null only while readProject is inside readData for one device. readWindowPosition
        /// uses it to decide whether to record a layout.
        /// </summary>
        private LoadedDeviceData currentDevice;

        /// <summary>
        /// All parsing happens here, so the object is fully loaded or marked failed when
        /// construction returns.
        /// </summary>
        public ImportFilterFDSP(string filename, LoadFileMode mode, Dict dict)
        {
            // Must run before any parsing, because every int.Parse and double.Parse below uses
            // provider with "." as the decimal separator.
            initProvider();

            XmlTextReader xml = null;
            this.mode = mode;
            this.dict = dict;

            //open file and convert decimal-sign , to . because the .net-class-lieberary is bugged
            try
            {
                // Reads the whole file into a buffer so it can be rewritten before the XML reader
                // sees it.
                FileStream fstream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                int size = (int)fstream.Length;
                byte[] dataArray = new byte[size];
                fstream.Read(dataArray, 0, size);
                fstream.Close();
                fstream.Dispose();
                // Every comma byte in the file is rewritten, including commas inside names and
                // other text. For example, a channel name "L,R" is loaded as "L.R".
                for (int i = 0; i < size; i++)
                {
                    if (dataArray[i] == ',') dataArray[i] = (byte)'.';
                }
                MemoryStream stream = new MemoryStream();
                stream.Write(dataArray, 0, size);
                stream.Flush();
                stream.Seek(0, SeekOrigin.Begin);
                xml = new XmlTextReader(stream);
                // With no resolver, references to external resources such as DTDs are not fetched.
                xml.XmlResolver = null;
                // Moves the reader onto the first node. The mode readers then continue scanning
                // forward from there.
                xml.Read();

                
            }
            catch (Exception ex)
            {
                checkFailed = true;
                lastException = ex.Message;
            }

            // Parsing runs outside the try block. A malformed number attribute throws from
            // int.Parse or double.Parse straight out of the constructor.
            if (xml != null)
            {
                if (mode == LoadFileMode.Preset)
                {
                    readPreset(xml);
                }
                else if(mode == LoadFileMode.Project)
                {
                    readProject(xml);
                }
                xml.Close();
            }
        }

        /// <summary>
        /// Gives the channel's single-bit mask: channel 1 gives 1, channel 3 gives 4, and channel 6
        /// gives 32.
        /// </summary>
        private int getDspAddrMsb(int channel)
        {
            return (int)Math.Pow(2, channel - 1);
        }

        /// <summary>
        /// Skips forward to the first "device" element anywhere in the file and reads its contents
        /// into a fresh data list. If there is no such element, the load is marked failed.
        /// </summary>
        private void readPreset(XmlTextReader xml)
        {
            bool found = false;
            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "device")
                    {
                        found = true;
                        break;
                    }
                }
            }
            if (found)
            {
                data = new List<DataType>();
                readData(xml);
            }
            else { checkFailed = true; }
        }

        /// <summary>
        /// Reads element by element until the closing "device" tag, passing each known section to
        /// its reader. Unknown elements are ignored. Each section reader must consume through its
        /// own end tag, so that child elements such as "gain" or "time" never reach this switch.
        /// </summary>
        private void readData(XmlTextReader xml)
        {
            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    switch (xml.Name)
                    {
                        case "channel": readOutputChannelName(xml); break;
                        case "controls": readControls(xml); break;
                        case "routing": readRouting(xml); break;
                        case "equalizer": readEqualizer(xml); break;
                        case "dynamic": readDynamic(xml); break;
                        case "delay": readDelay(xml); break;
                        case "xover": readXover(xml); break;
                        case "presets": readPresetName(xml); break;
                        // A "status" element has no children, so only its window position is read.
                        case "status": readWindowPosition(xml, "Status"); break;
                    }
                }
                else if (xml.NodeType == XmlNodeType.EndElement)
                {
                    if (xml.Name == "device")
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the position attributes of the element the reader is on. The reader is left on its
        /// last attribute, and the next Read continues after the element. Outside project mode
        /// currentDevice is null, so nothing is recorded.
        /// </summary>
        private void readWindowPosition(XmlTextReader xml, string name)
        {
            if (currentDevice != null)
            {
                // X is scaled by 1.04 and then truncated down to a multiple of 10. For example,
                // xpos 237 gives 246.48, which becomes 246 and then 240.
                int round = 10;
                double mult = 1.04;

                DeviceLayout layout = new DeviceLayout();
                layout.Name = name;

                while (xml.MoveToNextAttribute())
                {
                    switch (xml.Name)
                    {
                        // Any value other than "1" leaves Visible false and NoPos true. The
                        // coordinates are still stored.
                        case "visible":
                            if (xml.Value == "1")
                            {
                                layout.Visible = true;
                                layout.NoPos = false;
                            }
                            break;
                        case "xpos":
                            layout.X = int.Parse(xml.Value, provider);
                            layout.X = round * ((int)(layout.X * mult) / round);
                            break;
                        case "ypos":
                            layout.Y = int.Parse(xml.Value, provider);
                            // Y is only truncated to a multiple of 10, with no scaling. For
                            // example, ypos 237 gives 230.
                            layout.Y = round * ((int)(layout.Y) / round);
                            break;
                    }
                }
                currentDevice.Layout.Add(layout);
            }
        }

        /// <summary>
        /// Both "nr" and "name" are attributes of the "channel" element. A missing name yields an
        /// empty name, and a missing nr drops the entry.
        /// </summary>
        private void readOutputChannelName(XmlTextReader xml)
        {
            int chan = 0;
            string name = "";
            while (xml.MoveToNextAttribute())
            {
                switch (xml.Name)
                {
                    case "nr":
                        chan = int.Parse(xml.Value, provider);
                        break;
                    case "name":
                        name = xml.Value;
                        break;
                }
            }

            if (chan >= minChannel && chan <= maxChannel)
            {
                ChannelName cn = new ChannelName(0, getDspAddrMsb(chan), chan, name, ChannelType.Output);
                data.Add(cn);
            }
        }

        /// <summary>
        /// Reads the window position from the attributes of the "controls" element itself. It then
        /// takes each "gain" child until the closing "controls" tag.
        /// </summary>
        private void readControls(XmlTextReader xml)
        {
            readWindowPosition(xml, "Controls");

            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "gain")
                    {
                        int chan = 0;
                        // These defaults apply when an attribute is absent: -80 gain, not muted,
                        // not inverted.
                        double gain = -80;
                        bool mute = false;
                        bool inv = false;

                        while (xml.MoveToNextAttribute())
                        {
                            switch (xml.Name)
                            {
                                case "channel":
                                    chan = int.Parse(xml.Value, provider);
                                    break;
                                case "gain":
                                    gain = double.Parse(xml.Value, provider);
                                    break;
                                case "mute":
                                    if (xml.Value == "1")
                                    {
                                        mute = true;
                                    }
                                    break;
                                case "inv":
                                    if (xml.Value == "1")
                                    {
                                        inv = true;
                                    }
                                    break;
                            }
                        }
                        if (chan >= minChannel && chan <= maxChannel)
                        {
                            // The mute flag is passed negated. A channel with mute="1" gets false
                            // in that position.
                            Volume v = new Volume(0, getDspAddrMsb(chan), chan, gain, !mute, inv, ChannelType.Output);
                            data.Add(v);
                        }
                    }
                }
                else if (xml.NodeType == XmlNodeType.EndElement)
                {
                    if (xml.Name == "controls")
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Each "gain" child describes one output channel, with up to four inputs numbered 1 to 4
        /// in its attribute names.
        /// </summary>
        private void readRouting(XmlTextReader xml)
        {
            readWindowPosition(xml, "Routing");

            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "gain")
                    {
                        int chan = 0;

                        double[] gain = new double[4] { -80, -80, -80, -80 };
                        bool[] enabled = new bool[4] { false, false, false, false };
                        bool[] inv = new bool[4] { false, false, false, false };
                        // An input produces a Routing entry only if its "ingainN" attribute is
                        // present. "onN" or "invN" without a matching ingainN is discarded.
                        bool[] exists = new bool[4] { false, false, false, false };

                        while (xml.MoveToNextAttribute())
                        {
                            switch (xml.Name)
                            {
                                case "channel":
                                    chan = int.Parse(xml.Value, provider);
                                    break;

                                case "ingain1":
                                    gain[0] = double.Parse(xml.Value, provider);
                                    exists[0] = true;
                                    break;
                                case "on1":
                                    if (xml.Value == "1")
                                    {
                                        enabled[0] = true;
                                    }
                                    break;
                                case "inv1":
                                    if (xml.Value == "1")
                                    {
                                        inv[0] = true;
                                    }
                                    break;

                                case "ingain2":
                                    gain[1] = double.Parse(xml.Value, provider);
                                    exists[1] = true;
                                    break;
                                case "on2":
                                    if (xml.Value == "1")
                                    {
                                        enabled[1] = true;
                                    }
                                    break;
                                case "inv2":
                                    if (xml.Value == "1")
                                    {
                                        inv[1] = true;
                                    }
                                    break;

                                case "ingain3":
                                    gain[2] = double.Parse(xml.Value, provider);
                                    exists[2] = true;
                                    break;
                                case "on3":
                                    if (xml.Value == "1")
                                    {
                                        enabled[2] = true;
                                    }
                                    break;
                                case "inv3":
                                    if (xml.Value == "1")
                                    {
                                        inv[2] = true;
                                    }
                                    break;

                                case "ingain4":
                                    gain[3] = double.Parse(xml.Value, provider);
                                    exists[3] = true;
                                    break;
                                case "on4":
                                    if (xml.Value == "1")
                                    {
                                        enabled[3] = true;
                                    }
                                    break;
                                case "inv4":
                                    if (xml.Value == "1")
                                    {
                                        inv[3] = true;
                                    }
                                    break;
                            }
                        }

                        if (chan >= minChannel && chan <= maxChannel)
                        {
                            //input setting
                            for (int i = 0; i < 4; i++)
                            {
                                if (exists[i])
                                {
                                    // The input number i + 1 is passed twice, once as the entry's
                                    // first index and once as the input. Output channel chan gives
                                    // the address mask.
                                    Routing r = new Routing(0, getDspAddrMsb(chan), i + 1, chan, i + 1, gain[i], enabled[i], inv[i]);
                                    data.Add(r);
                                }
                            }
                        }
                    }
                }
                else if (xml.NodeType == XmlNodeType.EndElement)
                {
                    if (xml.Name == "routing")
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Each "filter" child carries its channel and a band number. Bands 1 to 10 are accepted.
        /// </summary>
        private void readEqualizer(XmlTextReader xml)
        {
            readWindowPosition(xml, "Equalizer");

            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "filter")
                    {
                        int chan = 0;
                        int nr = 0;
                        double gain = 0;
                        // These defaults apply when an attribute is missing: 0 gain, 10 frequency,
                        // Q of 2, switched off.
                        int freq = 10;
                        double q = 2;
                        bool on = false;
                        while (xml.MoveToNextAttribute())
                        {
                            switch (xml.Name)
                            {
                                case "channel":
                                    chan = int.Parse(xml.Value, provider);
                                    break;
                                case "nr":
                                    nr = int.Parse(xml.Value, provider);
                                    break;
                                case "gain":
                                    gain = double.Parse(xml.Value, provider);
                                    break;
                                case "freq":
                                    // Fractional frequencies are truncated, so "1234.7" becomes
                                    // 1234.
                                    freq = (int)(double.Parse(xml.Value, provider));
                                    break;
                                case "q":
                                    q = double.Parse(xml.Value, provider);
                                    break;
                                case "on":
                                    if (xml.Value == "1")
                                    {
                                        on = true;
                                    }
                                    break;
                            }
                        }

                        if (chan >= minChannel && chan <= maxChannel && nr >= 1 && nr <= 10)
                        {
                            // The filter index is the band number unchanged, so band 3 is filter
                            // 3.
                            int filternr = nr - 0;
                            Filter f = new Filter(0, getDspAddrMsb(chan), filternr, chan, nr, freq, q, gain, on, ChannelType.Output);
                            data.Add(f);
                        }
                    }
                }
                else if (xml.NodeType == XmlNodeType.EndElement)
                {
                    if (xml.Name == "equalizer")
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches the four kinds of child element until the closing "dynamic" tag. Each child
        /// reader only reads the attributes of its element.
        /// </summary>
        private void readDynamic(XmlTextReader xml)
        {
            readWindowPosition(xml, "Dynamic");

            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    switch (xml.Name)
                    {
                        case "levels":
                            readDynamicLevels(xml);
                            break;
                        case "time":
                            readDynamicTime(xml);
                            break;
                        case "gain":
                            readDynamicGain(xml);
                            break;
                        case "gate":
                            readGate(xml);
                            break;
                    }
                }
                else if (xml.NodeType == XmlNodeType.EndElement)
                {
                    if (xml.Name == "dynamic")
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Defaults for a missing attribute: limit 24, compress 24, ratio 2, disabled.
        /// </summary>
        private void readDynamicLevels(XmlTextReader xml)
        {
            int chan = 0;
            double limit = 24;
            double compress = 24;
            double ratio = 2;

            bool enabled = false;

            while (xml.MoveToNextAttribute())
            {
                switch (xml.Name)
                {
                    case "channel":
                        chan = int.Parse(xml.Value, provider);
                        break;
                    case "limit":
                        limit = double.Parse(xml.Value, provider);
                        break;
                    case "compress":
                        compress = double.Parse(xml.Value, provider);
                        break;
                    case "ratio":
                        ratio = double.Parse(xml.Value, provider);
                        break;                    
                    case "enabled":
                        if (xml.Value == "1")
                        {
                            enabled = true;
                        }
                        break;
                }
            }

            if (chan >= minChannel && chan <= maxChannel)
            {
                data.Add(new Dynamic(0, getDspAddrMsb(chan), chan, limit, compress, ratio, enabled, ChannelType.Output));
            }
        }

        /// <summary>
        /// Defaults for a missing attribute: attack 20, release 200.
        /// </summary>
        private void readDynamicTime(XmlTextReader xml)
        {
            int chan = 0;
            double attack = 20;
            double release = 200;

            while (xml.MoveToNextAttribute())
            {
                switch (xml.Name)
                {
                    case "channel":
                        chan = int.Parse(xml.Value, provider);
                        break;
                    case "attack":
                        attack = double.Parse(xml.Value, provider);
                        break;
                    case "release":
                        release = double.Parse(xml.Value, provider);
                        break;
                }
            }

            if (chan >= minChannel && chan <= maxChannel)
            {
                data.Add(new DynamicTime(0, getDspAddrMsb(chan), chan, attack, release, ChannelType.Output));
            }
        }

        /// <summary>
        /// The value is taken from the "postgain" attribute. This "gain" element belongs to the
        /// dynamic section, separate from the "gain" children of controls and routing.
        /// </summary>
        private void readDynamicGain(XmlTextReader xml)
        {
            int chan = 0;
            double gain = 0;

            while (xml.MoveToNextAttribute())
            {
                switch (xml.Name)
                {
                    case "channel":
                        chan = int.Parse(xml.Value, provider);
                        break;
                    case "postgain":
                        gain = double.Parse(xml.Value, provider);
                        break;
                }
            }

            if (chan >= minChannel && chan <= maxChannel)
            {
                data.Add(new DynamicGain(0, getDspAddrMsb(chan), chan, gain, ChannelType.Output));
            }
        }

        /// <summary>
        /// One "gate" element yields two entries: a Gate with the threshold value and enable flag,
        /// and a GateTime with the time.
        /// </summary>
        private void readGate(XmlTextReader xml)
        {
            int chan = 0;
            double value = -80;
            int time = 4;
            bool enabled = false;

            while (xml.MoveToNextAttribute())
            {
                switch (xml.Name)
                {
                    case "channel":
                        chan = int.Parse(xml.Value, provider);
                        break;
                    case "value":
                        value = double.Parse(xml.Value, provider);
                        break;
                    case "time":
                        // A time such as "4.9" is truncated to 4.
                        time = (int)double.Parse(xml.Value, provider);
                        break;
                    case "enabled":
                        if (xml.Value == "1")
                        {
                            enabled = true;
                        }
                        break;
                }
            }

            if (chan >= minChannel && chan <= maxChannel)
            {
                data.Add(new Gate(0, getDspAddrMsb(chan), chan, value, enabled, ChannelType.Output));
                data.Add(new GateTime(0, getDspAddrMsb(chan), chan, time, ChannelType.Output));
            }
        }

        /// <summary>
        /// Each "time" child gives a channel's delay. This "time" is distinct from the dynamic
        /// section's "time", which readDynamic consumes first.
        /// </summary>
        private void readDelay(XmlTextReader xml)
        {
            readWindowPosition(xml, "Delay");

            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "time")
                    {
                        int chan = 0;
                        double time = 0;
                        bool enabled = false;

                        while (xml.MoveToNextAttribute())
                        {
                            switch (xml.Name)
                            {
                                case "channel":
                                    chan = int.Parse(xml.Value, provider);
                                    break;
                                case "delaytime":
                                    time = double.Parse(xml.Value, provider);
                                    break;
                                case "enabled":
                                    if (xml.Value == "1")
                                    {
                                        enabled = true;
                                    }
                                    break;
                            }
                        }

                        if (chan >= minChannel && chan <= maxChannel)
                        {
                            data.Add(new SystemDelay(0, getDspAddrMsb(chan), chan, time, enabled, ChannelType.Output));
                        }
                    }
                }
                else if (xml.NodeType == XmlNodeType.EndElement)
                {
                    if (xml.Name == "delay")
                    {
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Handles both "highpass" and "lowpass" children. Each is keyed by channel and tagged with
        /// its XoverType.
        /// </summary>
        private void readXover(XmlTextReader xml)
        {
            readWindowPosition(xml, "Xover");

            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "highpass" || xml.Name == "lowpass")
                    {
                        XoverType type = XoverType.HighPass;
                        if (xml.Name == "lowpass")
                        {
                            type = XoverType.LowPass;
                        }

                        int chan = 0;
                        int freq = 10;
                        bool enabled = false;
                        while (xml.MoveToNextAttribute())
                        {
                            switch (xml.Name)
                            {
                                case "channel":
                                    chan = int.Parse(xml.Value, provider);
                                    break;
                                case "freq":
                                    freq = (int)(double.Parse(xml.Value, provider));
                                    break;
                                case "enabled":
                                    if (xml.Value == "1")
                                    {
                                        enabled = true;
                                    }
                                    break;
                            }
                        }

                        if (chan >= minChannel && chan <= maxChannel)
                        {
                            // The high-pass is filter 1 and the low-pass is filter 2 on each
                            // channel.
                            int filternr = 1;
                            if (type == XoverType.LowPass)
                            {
                                filternr = 2;
                            }

                            Xover x = new Xover(0, getDspAddrMsb(chan), filternr, chan, freq, type, enabled, ChannelType.Output);
                            data.Add(x);
                        }
                    }
                }
                else if (xml.NodeType == XmlNodeType.EndElement)
                {
                    if (xml.Name == "xover")
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// An entry is produced only when the preset number is positive and a name is present.
        /// </summary>
        private void readPresetName(XmlTextReader xml)
        {
            int nr = 0;
            string name = "";

            while (xml.MoveToNextAttribute())
            {
                switch (xml.Name)
                {
                    case "preset":
                        nr = int.Parse(xml.Value, provider);
                        break;
                    case "name":
                        name = xml.Value;
                        break;
                }
            }

            if (nr > 0 && name != "")
            {
                CurrentPresetName pn = new CurrentPresetName(0, nr, name);
                data.Add(pn);
            }
        }

        /// <summary>
        /// The first element of the file decides the mode: the loop stops at it whether or not it
        /// is "fdsp", and only "fdsp" counts as found. Each accepted "device" element after that is
        /// read into its own LoadedDeviceData.
        /// </summary>
        private void readProject(XmlTextReader xml)
        {
            bool found = false;

            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    if (xml.Name == "fdsp")
                    {
                        found = true;
                    }
                    break;
                }
            }
            if (found)
            {
                // Elements outside accepted devices are still read by this loop but ignored,
                // because only "device" elements are acted on.
                devices = new List<LoadedDeviceData>();
                while (xml.Read())
                {
                    if (xml.NodeType == XmlNodeType.Element)
                    {
                        if (xml.Name == "device")
                        {
                            int id = 0;
                            int deviceClass = 0;
                            string name = "";
                            string alias = "";

                            while (xml.MoveToNextAttribute())
                            {
                                switch (xml.Name)
                                {
                                    case "id":
                                        id = int.Parse(xml.Value, provider);
                                        break;
                                    case "name":
                                        name = xml.Value;
                                        break;
                                    case "alias":
                                        alias = xml.Value;
                                        break;
                                }
                            }

                            // This call may open a modal selection dialog and wait for the user
                            // before parsing continues.
                            deviceClass = getDeviceClass(name, alias, id);
                            // A device is read only if it has a known class and an id from 1 to
                            // 254. A rejected device's children are skipped by this loop.
                            if (deviceClass > 0 && id > 0 && id < 255)
                            {
                                currentDevice = new LoadedDeviceData(id, deviceClass, alias);
                                // Points the shared data field at this device's list, so every
                                // section reader appends into it. After the loop, data refers to
                                // the last accepted device's list.
                                data = currentDevice.Data;

                                readData(xml);

                                devices.Add(currentDevice);
                                // Cleared so layouts are not attached to a device outside its own
                                // element.
                                currentDevice = null;
                            }
                        }
                    }

                }
            }
            else { checkFailed = true; }
        }

        /// <summary>
        /// Maps the device's name, and for families its alias, to a numeric class. An unknown name
        /// returns 0, which makes readProject skip the device. An unknown alias within a family
        /// lets the user pick in ImportSelectDevice, and its DeviceClass is returned.
        /// </summary>
        private ushort getDeviceClass(string name, string alias, int deviceAddr)
        {
            // The two lists are paired by index: the n-th display name corresponds to the n-th
            // class value.
            List<string> showlist = new List<string>();
            List<ushort> addrlist = new List<ushort>();

            switch (name)
            {
                case "d2750": 
                    return 768; 
                case "xperience4": 
                    return 256; 
                case "fc8": 
                    return 1024;
                case "d4750": 
                    return 784;
                case "aseries": 
                    return 560;
                case "dseries":
                    switch (alias)
                    {
                        case "D-2.750":
                            return 768;
                        case "D-2.1500":
                            return 816;
                        // The dialog gets the device address, the candidate names and their
                        // classes. Whatever DeviceClass it holds after closing is returned.
                        default:
                            showlist.Add("D-2.750");
                            showlist.Add("D-2.1500");
                            addrlist.Add(768);
                            addrlist.Add(816);
                            ImportSelectDevice isd = new ImportSelectDevice(deviceAddr, showlist, addrlist, dict);
                            isd.ShowDialog();
                            return isd.DeviceClass;
                    }

                case "atop":
                    switch (alias)
                    {
                        case "XT-33 active":
                            return 1280;
                        case "XT-4 active":
                            return 1296;
                        case "XT-5 active":
                            return 1312;
                        case "AT-30 active":
                            return 1536;
                        case "AT-40 active":
                            return 1552;
                        case "AT-50 active":
                            return 1568;
                        default:
                            showlist.Add("XT-33 active");
                            showlist.Add("XT-4 active");
                            showlist.Add("XT-5 active");
                            showlist.Add("AT-30 active");
                            showlist.Add("AT-40 active");
                            showlist.Add("AT-50 active");
                            addrlist.Add(1280);
                            addrlist.Add(1296);
                            addrlist.Add(1312);
                            addrlist.Add(1536);
                            addrlist.Add(1552);
                            addrlist.Add(1568);
                            ImportSelectDevice isd = new ImportSelectDevice(deviceAddr, showlist, addrlist, dict);
                            isd.ShowDialog();
                            return isd.DeviceClass;
                    }
                case "asub":
                    switch (alias)
                    {
                        case "XS-4":
                            return 256;
                        case "XS-10":
                            return 304;
                        case "XS-20":
                            return 288;
                        case "XS-30":
                            return 272;
                        default:
                            showlist.Add("XS-4");
                            showlist.Add("XS-10");
                            showlist.Add("XS-20");
                            showlist.Add("XS-30");
                            addrlist.Add(256);
                            addrlist.Add(304);
                            addrlist.Add(288);
                            addrlist.Add(272);
                            ImportSelectDevice isd = new ImportSelectDevice(deviceAddr, showlist, addrlist, dict);
                            isd.ShowDialog();
                            return isd.DeviceClass;
                    }
                default: 
                    return 0;
            }
        }


    }
}
