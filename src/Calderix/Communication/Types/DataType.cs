using System;

using Calderix.Communication;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// One value of a device (a function block of a channel) as the program holds it. Changed marks
    /// it for sending; Readback makes the send loop ask the device instead of writing to it. The
    /// address (DspAddrMsb, DspAddrLsb) is what the commands carry; Channel, FunctionIndex and
    /// ChannelType say what the value is within the device.
    /// Every subclass overrides one of the two Load forms; the other one reaches it.
    /// </summary>
    public class DataType
    {
        /// <summary>
        /// How often an invalid reply to a readback is asked again (RetryReadback).
        /// </summary>
        public const int MaxReadbackRetries = 3;

        protected readonly object lockObject = new object();

        protected int channel;
        protected int index;
        protected bool ignoreReadBackStatus;

        private Type setCommand;
        private Type getCommand;
        private int deviceAddr;
        private int dspAddrMsb;
        private int dspAddrLsb;
        private ChannelType channelType;

        private volatile bool changed;
        private volatile bool readback;
        private bool editOnlyIfChannelActive;
        private int readbackRetries;

        /// <summary>
        /// setCommand and getCommand are DataPackage types with a (subclass, int retry, int send_id)
        /// constructor; CreateCommand builds them.
        /// </summary>
        public DataType(Type setCommand, Type getCommand, int deviceAddr, int dspAddrMsb, int dspAddrLsb, int channel, int functionIndex, ChannelType channelType)
        {
            this.setCommand = setCommand;
            this.getCommand = getCommand;
            this.deviceAddr = deviceAddr;
            this.dspAddrMsb = dspAddrMsb;
            this.dspAddrLsb = dspAddrLsb;
            this.channel = channel;
            this.index = functionIndex;
            this.channelType = channelType;
        }

        /// <summary>
        /// The channel is also the address MSB and the function index the address LSB.
        /// </summary>
        public DataType(Type setCommand, Type getCommand, int deviceAddr, int channel, int functionIndex)
            : this(setCommand, getCommand, deviceAddr, channel, functionIndex, channel, functionIndex, ChannelType.None)
        {
        }

        public int DeviceAddr
        {
            get { return deviceAddr; }
        }

        public int DspAddrMsb
        {
            get { return dspAddrMsb; }
        }

        public int DspAddrLsb
        {
            get { return dspAddrLsb; }
        }

        public int Channel
        {
            get { return channel; }
        }

        public int FunctionIndex
        {
            get { return index; }
        }

        public ChannelType ChannelType
        {
            get { return channelType; }
        }

        /// <summary>
        /// Set when the value has to be sent (or, with Readback, read) by the send loop.
        /// </summary>
        public bool Changed
        {
            get { return changed; }
            set { changed = value; }
        }

        /// <summary>
        /// Set while the value waits for the device: sending then asks with the Get command.
        /// </summary>
        public bool Readback
        {
            get { return readback; }
            set { readback = value; }
        }

        /// <summary>
        /// Values that are not settings (meters, status) count nowhere in the readback progress.
        /// </summary>
        public bool IgnoreReadBackStatus
        {
            get { return ignoreReadBackStatus; }
        }

        /// <summary>
        /// The command that sends this value: the Get command while Readback is set, otherwise the
        /// Set command. Null when the type has no such command.
        /// </summary>
        public DataPackage CreateCommand(int retry, int sendId)
        {
            Type command = readback ? getCommand : setCommand;
            if (command == null)
            {
                return null;
            }
            return (DataPackage)Activator.CreateInstance(command, this, retry, sendId);
        }

        /// <summary>
        /// Asks the device again: marks the value for readback and restarts the retry count.
        /// </summary>
        public void StartReadback()
        {
            lock (lockObject)
            {
                readbackRetries = 0;
                readback = true;
                changed = true;
            }
        }

        /// <summary>
        /// Called for an invalid reply: true (and counted) while another try is allowed, false
        /// after MaxReadbackRetries tries.
        /// </summary>
        public bool RetryReadback()
        {
            lock (lockObject)
            {
                readbackRetries++;
                return readbackRetries <= MaxReadbackRetries;
            }
        }

        /// <summary>
        /// True when d is the same value of the same device: same type, device and address. A
        /// decoded reply is matched to the held value with this.
        /// </summary>
        public bool SameElement(DataType dataType)
        {
            if (dataType == null)
            {
                return false;
            }
            return dataType.GetType() == this.GetType()
                && dataType.DeviceAddr == this.DeviceAddr
                && dataType.DspAddrMsb == this.DspAddrMsb
                && dataType.DspAddrLsb == this.DspAddrLsb;
        }

        /// <summary>
        /// True when d is the same function on any device: same type, channel, function index and
        /// channel type. Values from a file (device 0, no address) are matched to a device's
        /// values with this.
        /// </summary>
        public bool SameFunction(DataType d)
        {
            if (d == null)
            {
                return false;
            }
            return d.GetType() == this.GetType()
                && d.Channel == this.Channel
                && d.FunctionIndex == this.FunctionIndex
                && d.ChannelType == this.ChannelType;
        }

        /// <summary>
        /// True when t is the same function of any channel: same type and function index (copy and
        /// paste between channels).
        /// </summary>
        public bool SameFunctionIndex(DataType t)
        {
            if (t == null)
            {
                return false;
            }
            return t.GetType() == this.GetType() && t.FunctionIndex == this.FunctionIndex;
        }

        /// <summary>
        /// Per-channel copies of an "all channels" entry may be edited only while their channel
        /// is active.
        /// </summary>
        public void SetEditOnlyIfChannelActive(bool multichannel)
        {
            editOnlyIfChannelActive = multichannel;
        }

        /// <summary>
        /// A name as a device stores it: null gives "", longer names are cut to maxLength and
        /// trailing whitespace is removed.
        /// </summary>
        protected static string CutName(string value, int maxLength)
        {
            string name = value == null ? "" : value;
            if (name.Length > maxLength)
            {
                name = name.Substring(0, maxLength);
            }
            return name.TrimEnd(new char[0]);
        }

        public virtual event EventHandler NewData;

        /// <summary>
        /// Raised by EmitRemoved when the device holding this value goes away.
        /// </summary>
        public event EventHandler Removed;

        public void EmitRemoved()
        {
            if (this.Removed != null)
            {
                this.Removed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Takes the values of data (same type) without marking them changed.
        /// </summary>
        public virtual void Load(DataType data)
        {
            Load(data, DataTypeNewDataEventTrigger.Device);
        }

        public virtual void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            Load(data);
        }

        public virtual string GetDescription()
        {
            return this.ChannelType.ToString() + " " + String.Format("{0} channel {1}", this.GetType().Name, this.Channel);
        }
    }
}
