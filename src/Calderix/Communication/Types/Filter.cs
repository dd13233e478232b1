using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// One equalizer band of a channel. The band index is the function index; the address LSB is
    /// the band's DSP function (the device XML gives both the same value, a file gives 0).
    /// </summary>
    public class Filter : DataType
    {
        public const int MaxFrequency = 20000;
        public const int MinFrequency = 10;

        public Filter(int deviceAddr, int dspAddrMsb, int dspAddrLsb, int channel, int index, int freq, double q, double gain, bool on, ChannelType channelType)
            : base(typeof(SetFilter), typeof(GetFilter), deviceAddr, dspAddrMsb, dspAddrLsb, channel, index, channelType)
        {
            this.Freq = freq;
            this.Q = q;
            this.Gain = gain;
            this.On = on;
        }

        public Filter(Filter filter)
            : base(typeof(SetFilter), typeof(GetFilter), filter.DeviceAddr, filter.DspAddrMsb, filter.DspAddrLsb, filter.Channel, filter.FunctionIndex, filter.ChannelType)
        {
            this.Freq = filter.Freq;
            this.Q = filter.Q;
            this.Gain = filter.Gain;
            this.On = filter.On;
        }

        private int freq;
        public int Freq
        {
            get { return freq; }
            // Clamped to 10..20000 like the crossover, so 5 is stored as 10.
            set { lock (lockObject) { freq = RangeControl.MinMax(value, MinFrequency, MaxFrequency); this.Changed = true; } this.emitNewData(); }
        }

        private double q;
        public double Q
        {
            get { return q; }
            set { lock (lockObject) { q = value; this.Changed = true; } this.emitNewData(); }
        }

        private double gain;
        public double Gain
        {
            get { return gain; }
            set { lock (lockObject) { gain = value; this.Changed = true; } this.emitNewData(); }
        }

        private bool on;
        public bool On
        {
            get { return on; }
            set { lock (lockObject) { on = value; this.Changed = true; } this.emitNewData(); }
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
        /// Loaded values are written to the fields without clamping, and Changed is not set.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            Filter filter = data as Filter;
            if (filter == null) return;

            lock (lockObject)
            {
                this.freq = filter.Freq;
                this.q = filter.Q;
                this.gain = filter.Gain;
                this.on = filter.On;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return this.ChannelType.ToString() + " " + String.Format("filter {0} channel {1}", this.FunctionIndex, this.Channel);
        }
    }
}
