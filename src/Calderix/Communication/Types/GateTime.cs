/*
 * Holds the noise gate release time of one channel as a whole number, at address LSB and function
 * index 1, sent with SetGateTime and read with GetGateTime. The setter and both constructors mark
 * it Changed. Load copies the release time from another GateTime without marking it, then raises
 * NewData.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Release time (ms) of the noise gate of one channel.
    /// </summary>
    public class GateTime : DataType
    {
        public GateTime(int deviceAddr, int dspAddrMsb, int channel, int release, ChannelType channelType)
            : base(typeof(SetGateTime), typeof(GetGateTime), deviceAddr, dspAddrMsb, 1, channel, 1, channelType)
        {
            this.Release = release;
        }

        public GateTime(GateTime gateTime)
            : base(typeof(SetGateTime), typeof(GetGateTime), gateTime.DeviceAddr, gateTime.DspAddrMsb, gateTime.DspAddrLsb, gateTime.Channel, gateTime.FunctionIndex, gateTime.ChannelType)
        {
            this.Release = gateTime.Release;
        }

        private int release;
        public int Release
        {
            get { return release; }
            set { lock (lockObject) { release = value; this.Changed = true; } this.emitNewData(); }
        }

        public override event EventHandler NewData;
        private void emitNewData()
        {
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }

        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            GateTime gateTime = data as GateTime;
            if (gateTime == null) return;

            lock (lockObject)
            {
                // This writes the field and not Release, so a value taken from a device or a file
                // does not set Changed and is not queued for sending again.
                this.release = gateTime.Release;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return this.ChannelType.ToString() + " " + String.Format("gate time channel {0}", this.Channel);
        }
    }
}
