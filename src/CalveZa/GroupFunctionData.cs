/*
 * VolumeGroupData is a group placed at a position with zero width and height, and it gathers
 * function entries in insertion order. Every entry derives from GroupFunctionData, which holds the
 * device address. VolumeFunctionData adds a channel and its ChannelType, PresetFunctionData adds a
 * preset number, and RoutingFunctionData adds a channel and an input. Only the device address can
 * change after construction, through ChangeId.
 */
using System.Collections.Generic;
using Calderix.Communication.Types;

namespace CalveZa
{
    public class VolumeGroupData : GroupData
    {
        private List<GroupFunctionData> functions = new List<GroupFunctionData>();

        public VolumeGroupData(string name, int x, int y)
            : base(name, x, y, 0, 0)
        {
        }

        /// <summary>
        /// Accepts any GroupFunctionData subtype, so volume, preset and routing entries can sit in
        /// one group, and duplicates are kept.
        /// </summary>
        public void AddFunction(GroupFunctionData function)
        {
            this.functions.Add(function);
        }

        /// <summary>
        /// Returns the live list rather than a copy.
        /// </summary>
        public List<GroupFunctionData> Functions
        {
            get { return functions; }
        }
    }

    public abstract class GroupFunctionData
    {
        private int deviceAddr;

        public GroupFunctionData(int deviceAddr)
        {
            this.deviceAddr = deviceAddr;
        }

        public int DeviceAddr
        {
            get { return this.deviceAddr; }
        }

        /// <summary>
        /// Overwrites the device address in place, so every group holding this same object sees the
        /// new value.
        /// </summary>
        public void ChangeId(int id)
        {
            this.deviceAddr = id;
        }
    }

    public class VolumeFunctionData : GroupFunctionData
    {
        private int channel;

        private ChannelType channelType;

        public VolumeFunctionData(int deviceAddr, int channel, ChannelType channelType)
            : base(deviceAddr)
        {
            this.channelType = channelType;
            this.channel = channel;
        }

        public int Channel
        {
            get { return channel; }
        }

        public ChannelType ChannelType
        {
            get { return channelType; }
        }
    }

    public class PresetFunctionData : GroupFunctionData
    {
        private int nr;

        public PresetFunctionData(int deviceAddr, int nr)
            : base(deviceAddr)
        {
            this.nr = nr;
        }
        public int PresetNr
        {
            get { return nr; }
        }
    }

    public class RoutingFunctionData : GroupFunctionData
    {
        private int channel;

        private int input;

        public RoutingFunctionData(int deviceAddr, int channel, int input)
            : base(deviceAddr)
        {
            this.channel = channel;
            this.input = input;
        }

        public int Channel
        {
            get { return channel; }
        }

        public int Input
        {
            get { return input; }
        }
    }
}
