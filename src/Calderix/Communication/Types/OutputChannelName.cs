/*
 * Holds one output channel's name and links it through the base type to SetOutputChannelName and
 * GetOutputChannelName. Setting Name under lockObject marks it Changed and raises NewData, while
 * Load copies another instance's name without setting Changed.
 */
using System;
using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    public class OutputChannelName : DataType
    {
        public const int MaxLength = 16;

        private string name;

        public OutputChannelName(int deviceAddr, int channel,  string name) : base(typeof(SetOutputChannelName), typeof(GetOutputChannelName), deviceAddr, channel, 1)
        {
            Name = name;
        }

        public string Name
        {
            get {
                return name;
            }
            set
            {
                lock (lockObject)
                {
                    // TrimEnd with an empty array removes trailing white space, so a space-padded
                    // name from the device comes back short.
                    if (value.Length > MaxLength)
                    {
                        name = value.Substring(0, MaxLength).TrimEnd(new char[0]);
                    }
                    else
                    {
                        name = value.TrimEnd(new char[0]);
                    }
                    // An empty or all-space name becomes a default: channel 3 gives "Channel 3".
                    if (name == "")
                    {
                        name = "Channel " + channel.ToString();
                    }
                    Changed = true;
                }
                // NewData is raised only after the lock is released.
                emitNewData();
            }
        }

        public override event EventHandler NewData;

        private void emitNewData()
        {
            if (NewData != null)
            {
                NewData(this, new EventArgs());
            }
        }

        public override void Load(DataType data)
        {
            OutputChannelName lData = data as OutputChannelName;
            // An argument of another type is ignored, and no event is raised.
            if (lData == null)
            {
                return;
            }
            lock (lockObject)
            {
                // The field is written directly, so the cut and default in Name are skipped and
                // Changed is left as it was.
                name = lData.Name;
            }
            emitNewData();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
