/*
 * Holds a channel gate: an on/off switch and a threshold in dB kept between MinThreshold and
 * MaxThreshold, written with SetGate and read with GetGate. Flags is the numeric form of the
 * switch, and only bit 0 counts. Property setters mark the object Changed and raise NewData, while
 * Load copies another Gate's state in without marking it.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    public class Gate : DataType
    {
        public const double MaxThreshold = 12;
        public const double MinThreshold = -80;
        public const double DefaultThreshold = -80;

        /// <summary>
        /// Sets Threshold before Flags, and each goes through its setter, so a newly constructed
        /// gate starts out marked Changed.
        /// </summary>
        public Gate(int deviceAddr, int dspAddrMsb, int channel, double threshold, int flags, ChannelType channelType = ChannelType.None)
            : base(typeof(SetGate), typeof(GetGate), deviceAddr, dspAddrMsb, 1, channel, 1, channelType)
        {
            Threshold = threshold;
            Flags = flags;
        }

        /// <summary>
        /// Copies the address, channel and channel type from the source but passes a fixed 1 as the
        /// function index.
        /// </summary>
        public Gate(Gate gate)
            : base(typeof(SetGate), typeof(GetGate), gate.DeviceAddr, gate.DspAddrMsb, gate.DspAddrLsb, gate.Channel, 1, gate.ChannelType)
        {
            Threshold = gate.Threshold;
            Flags = gate.Flags;
        }

        public Gate(int deviceAddr, int dspAddrMsb, int channel, double threshold, bool on, ChannelType channelType = ChannelType.None)
            : base(typeof(SetGate), typeof(GetGate), deviceAddr, dspAddrMsb, 1, channel, 1, channelType)
        {
            Threshold = threshold;
            On = on;
        }

        private double threshold;
        private bool on;

        public bool On
        {
            get { return on; }
            set { lock (lockObject) { on = value; this.Changed = true; } this.emitNewData(); }
        }

        /// <summary>
        /// Only bit 0 maps to On and all other bits are dropped, so setting Flags to 3 reads back
        /// as 1.
        /// </summary>
        public int Flags
        {
            get { if (On) { return 1; } else { return 0; } }
            set { if ((value & 0x01) == 0x01) { On = true; } else { On = false; } }
        }

        public double Threshold 
        { 
            get { return threshold; } 
            // Passes the value through RangeControl.MinMax with the threshold bounds before
            // storing it, and raises NewData after the lock is released.
            set { lock (lockObject) { threshold = RangeControl.MinMax(value, MinThreshold, MaxThreshold); this.Changed = true; } this.emitNewData(); }
        }

        public override event EventHandler NewData;
        private void emitNewData()
        {
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }

        /// <summary>
        /// Copies both fields without the setters, so Changed is not set and NewData fires once for
        /// the pair.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            Gate gate = data as Gate;
            if (gate == null) return;
            
            this.threshold = gate.Threshold;
            this.on = gate.On;
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return this.ChannelType.ToString() + " " + String.Format("gate channel {0}", this.Channel);
        }
    }
}
