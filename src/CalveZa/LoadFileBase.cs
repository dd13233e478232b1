/*
 * Holds the data types shared by the file importers, and their abstract base. LoadFileBase keeps a
 * loader's results: a flat data list in preset mode, or one LoadedDeviceData per device in project
 * mode. Each LoadedDeviceData pairs a device address and class with its settings, window layouts
 * and links. Subclasses fill the protected fields during construction, and callers read them
 * through the public properties after checking CheckFailed.
 */
using System.Collections.Generic;
using System.Globalization;

using Calderix.GUI;
using Calderix.Communication.Types;

namespace CalveZa
{
    /// <summary>
    /// A window position for one named section of a device, with coordinates in the importer's
    /// rounded form.
    /// </summary>
    public class DeviceLayout
    {
        public int X = 0;
        public int Y = 0;
        public bool Visible = false;

        public string Name = "";
        /// <summary>
        /// Stays true unless the file marks the window visible. This separates "no position given"
        /// from a real position at 0,0.
        /// </summary>
        public bool NoPos = true;
    }

    /// <summary>
    /// A device and channel pair that heads a list of further device channels. Its device id can be
    /// changed after loading.
    /// </summary>
    public class DeviceChannelGroup
    {
        private int device;
        private int channel;

        public List<DeviceChannel> GroupList = new List<DeviceChannel>();

        public DeviceChannelGroup(int device, int channel)
        {
            this.device = device;
            this.channel = channel;
        }

        public int Device
        {
            get { return device; }
        }

        /// <summary>
        /// Only the group's own device id changes. The DeviceChannel entries in GroupList keep
        /// theirs.
        /// </summary>
        public void ChangeId(int id)
        {
            device = id;
        }

        public int Channel
        {
            get { return channel; }
        }
    }

    /// <summary>
    /// One device and channel pair. Its device id can be replaced through ChangeId, while the
    /// channel stays fixed.
    /// </summary>
    public class DeviceChannel
    {
        private int device;
        private int channel;

        public DeviceChannel(int device, int channel) 
        {
            this.device = device;
            this.channel = channel;
        }

        public int Device
        {
            get { return device; }
        }

        public int Channel
        {
            get { return channel; }
        }

        public void ChangeId(int id)
        {
            device = id;
        }
    }

    /// <summary>
    /// Everything loaded for one device in a project. The address can be changed after loading,
    /// while the class and alias stay fixed.
    /// </summary>
    public class LoadedDeviceData
    {
        private int deviceAddr;
        private int deviceClass;
        private string alias;

        public List<DeviceLayout> Layout = new List<DeviceLayout>();
        public List<DataType> Data = new List<DataType>();
        public Dictionary<int, byte[]> Links = new Dictionary<int, byte[]>();

        public LoadedDeviceData(int deviceAddr, int deviceClass, string alias)
        {
            this.deviceAddr = deviceAddr;
            this.deviceClass = deviceClass;
            this.alias = alias;
        }

        public void SetNewDeviceAddr(int deviceAddr)
        {
            this.deviceAddr = deviceAddr;
        }

        public int DeviceAddr
        {
            get { return deviceAddr; }
        }

        public int DeviceClass
        {
            get { return deviceClass; }
        }

        public string Alias
        {
            get { return alias; }
        }

        /// <summary>
        /// Shows only the address, for example "12" for device 12.
        /// </summary>
        public override string ToString()
        {
            return deviceAddr.ToString();
        }
    }

    enum LoadFileMode
    {
        Preset,
        Project
    }

    /// <summary>
    /// Results of loading a file. A field a given subclass never fills stays null, so callers
    /// should check for null.
    /// </summary>
    abstract class LoadFileBase
    {
        /// <summary>
        /// In project mode this refers to the last device's list, not to all data. Per-device data
        /// is in Devices.
        /// </summary>
        protected List<DataType> data;
        protected List<LoadedDeviceData> devices;
        protected List<GroupData> groupData;
        //this is only to write the speakergroups into
        protected List<DeviceChannelGroup> speakerGroups = new List<DeviceChannelGroup>();
        protected List<Calderix.GUI.SpeakerCombineEventArgs> stackData;
        public List<ChannelList.ChannelViewGroupConfig> InputChannelConfigList;
        public List<ChannelList.ChannelViewGroupConfig> ChannelConfigList;
        /// <summary>
        /// Set when the file cannot be read or the expected root or device element is not found.
        /// </summary>
        protected bool checkFailed = false;
        protected string lastException;

        public List<DataType> Data
        {
            get { return data; }
        }

        public List<GroupData> GroupData
        {
            get { return groupData; }
        }

        public List<DeviceChannelGroup> SpeakerGroups
        {
            get { return speakerGroups; }
        }

        public List<SpeakerCombineEventArgs> StackData
        {
            get { return stackData; }
        }

        public List<LoadedDeviceData> Devices
        {
            get { return devices; }
        }

        /// <summary>
        /// Replaces the whole device list reference. Devices then returns the given list itself.
        /// </summary>
        public void ReplaceDeviceDataList(List<LoadedDeviceData> devices)
        {
            this.devices = devices;
        }

        /// <summary>
        /// Shared by every number parse in the subclasses. It must be configured by initProvider
        /// before use.
        /// </summary>
        protected NumberFormatInfo provider = new NumberFormatInfo();

        /// <summary>
        /// Fixes the decimal separator and signs, so that "-12.5" parses the same on any system
        /// culture.
        /// </summary>
        protected void initProvider()
        {
            provider.NumberDecimalSeparator = ".";
            provider.PositiveSign = "+";
            provider.NegativeSign = "-";
        }

        public bool CheckFailed
        {
            get { return checkFailed; }
        }

        public string LastException
        {
            get { return lastException; }
        }

    }
}
