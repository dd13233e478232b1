using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Name of an input or output channel. The name channel is the device's number of the name
    /// (inputs follow the outputs) and the address MSB; Channel is the input or output number.
    /// Names are sent with the 20-byte layout of SetOutputChannelName.
    /// </summary>
    public class ChannelName : DataType
    {
        public const int MaxLength = 16;

        public ChannelName(int deviceAddr, int nameChannel, int channel, string name, ChannelType channelType)
            : base(typeof(SetChannelName), typeof(GetChannelName), deviceAddr, nameChannel, 1, channel, 1, channelType)
        {
            this.Name = name;
        }

        private string name;
        public string Name
        {
            get { return name; }
            // Longer names are cut to 16 characters and trailing whitespace is removed. An empty
            // name becomes "Channel 3", or "Input 3" for an input; a name read from a device
            // (ChannelType.None) stays empty until Load gives it the default of its channel.
            set
            {
                lock (lockObject)
                {
                    string newName = CutName(value, MaxLength);
                    if (newName == "" && this.ChannelType != ChannelType.None)
                    {
                        newName = defaultName();
                    }
                    name = newName;
                    this.Changed = true;
                }
                this.emitNewData();
            }
        }

        public override event EventHandler NewData;
        private void emitNewData()
        {
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }

        private string defaultName()
        {
            return (this.ChannelType == ChannelType.Input ? "Input " : "Channel ") + this.Channel.ToString();
        }

        /// <summary>
        /// Copies the name as it is, without the setter's rules, and leaves Changed as it was; an
        /// empty name from the device becomes this channel's default ("Input 1").
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            ChannelName channelName = data as ChannelName;
            if (channelName == null) return;

            lock (lockObject)
            {
                this.name = channelName.Name == "" ? defaultName() : channelName.Name;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return Name;
        }

        public override string GetDescription()
        {
            return this.ChannelType.ToString() + " " + String.Format("channel name {0}", this.Channel);
        }
    }
}
