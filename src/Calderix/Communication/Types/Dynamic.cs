/*
 * Holds one channel's dynamics settings (two thresholds, a ratio and an on switch). The address
 * LSB and function index are fixed at 1, and the caller supplies the address MSB. The setters and
 * the copy constructor mark the value Changed for the send loop, which sends SetDynamic or, while
 * Readback is set, GetDynamic. Load takes another Dynamic's values without marking them changed.
 * No value is clamped.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Limiter and compressor thresholds (dB) and the compressor ratio of one channel.
    /// </summary>
    public class Dynamic : DataType
    {
        public Dynamic(int deviceAddr, int dspAddrMsb, int channel, double limit, double compress, double ratio, bool on, ChannelType channelType)
            : base(typeof(SetDynamic), typeof(GetDynamic), deviceAddr, dspAddrMsb, 1, channel, 1, channelType)
        {
            this.Limit = limit;
            this.Compress = compress;
            this.Ratio = ratio;
            this.On = on;
        }

        /// <summary>
        /// The copy keeps the source's device, address, channel and channel type, so SameElement
        /// and SameFunction match it to the source. It starts with no NewData handlers, and it is
        /// marked Changed because the setters are used.
        /// </summary>
        public Dynamic(Dynamic dynamic)
            : base(typeof(SetDynamic), typeof(GetDynamic), dynamic.DeviceAddr, dynamic.DspAddrMsb, dynamic.DspAddrLsb, dynamic.Channel, dynamic.FunctionIndex, dynamic.ChannelType)
        {
            this.Limit = dynamic.Limit;
            this.Compress = dynamic.Compress;
            this.Ratio = dynamic.Ratio;
            this.On = dynamic.On;
        }

        private double limit;
        public double Limit
        {
            get { return limit; }
            set { lock (lockObject) { limit = value; this.Changed = true; } this.emitNewData(); }
        }

        private double compress;
        public double Compress
        {
            get { return compress; }
            set { lock (lockObject) { compress = value; this.Changed = true; } this.emitNewData(); }
        }

        private double ratio;
        public double Ratio
        {
            get { return ratio; }
            set { lock (lockObject) { ratio = value; this.Changed = true; } this.emitNewData(); }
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

        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            Dynamic dynamic = data as Dynamic;
            if (dynamic == null) return;

            lock (lockObject)
            {
                this.limit = dynamic.Limit;
                this.compress = dynamic.Compress;
                this.ratio = dynamic.Ratio;
                this.on = dynamic.On;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            // Example: channel 2 with ChannelType.None gives "None dynamic channel 2".
            return this.ChannelType.ToString() + " " + String.Format("dynamic channel {0}", this.Channel);
        }
    }
}
