/*
 * Models one routing cross point: the level in dB at which an input feeds an output channel, plus
 * on and invert switches. The input number goes to the base as the function index and is what
 * GetDescription reports, and the channel type is always Routing. Setters mark the object Changed
 * and raise NewData. Flags packs the two switches into a number, and Load copies a received
 * Routing without marking it.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    public class Routing : DataType
    {
        public const double MaxGain = 12;
        public const double MinGain = -80;

        /// <summary>
        /// Gain is set before the switches. Each setter raises NewData, but no handler can be
        /// attached yet while the constructor runs.
        /// </summary>
        public Routing(int deviceAddr, int dspAddrMsb, int dspAddrLsb, int channel, int input, double gain, int flags)
            : base(typeof(SetRouting), typeof(GetRouting), deviceAddr, dspAddrMsb, dspAddrLsb, channel, input, ChannelType.Routing)
        {
            Gain = gain;
            Flags = flags;
        }

        public Routing(int deviceAddr, int dspAddrMsb, int dspAddrLsb, int channel, int input, double gain, bool on, bool inv)
            : base(typeof(SetRouting), typeof(GetRouting), deviceAddr, dspAddrMsb, dspAddrLsb, channel, input, ChannelType.Routing)
        {
            Gain = gain;
            On = on;
            Inv = inv;
        }

        public Routing(int deviceAddr, int dspAddrMsb, int dspAddrLsb, int channel, int input, double gain, bool on)
            : base(typeof(SetRouting), typeof(GetRouting), deviceAddr, dspAddrMsb, dspAddrLsb, channel, input, ChannelType.Routing)
        {
            Gain = gain;
            On = on;
            Inv = false;
        }

        private double gain;

        private bool on;
        public bool On
        {
            get { return on; }
            set { lock (lockObject) { on = value; this.Changed = true; } this.emitNewData(); }
        }

        private bool inv;
        public bool Inv
        {
            get { return inv; }
            set { lock (lockObject) { inv = value; this.Changed = true; } this.emitNewData(); }
        }

        public int Flags
        {
            // Bit 0 is On and bit 1 is Inv: on and inverted gives 3, and inverted only gives 2.
            get { int flags = 0; if (On) { flags += 1; } if (Inv) { flags += 2; } return flags; }
            // Goes through the On and Inv setters, so one assignment raises NewData twice; bits
            // above 1 are ignored.
            set { if ((value & 0x01) == 0x01) { On = true; } else { On = false; } if ((value & 0x02) == 0x02) { Inv = true; } else { Inv = false;} }
        }

        public double Gain { 
            get { return gain; } 
            // Passes the value through RangeControl.MinMax with MinGain and MaxGain before storing
            // it.
            set { lock (lockObject) { gain = RangeControl.MinMax(value, MinGain, MaxGain); this.Changed = true; } this.emitNewData(); } 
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
            Routing routing = data as Routing;
            if (routing == null) return;

            // Copies all three fields under one lock, then raises NewData once.
            lock (lockObject)
            {
                this.gain = routing.Gain;
                this.on = routing.On;
                this.inv = routing.Inv;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            string OnDisplay = "Off";
            if (On) { OnDisplay = "On"; }
            string InvDisplay = "";
            if (Inv) { InvDisplay = ",Inv"; }

            // Only positive gains get an explicit plus sign: on, inverted at 3.5 gives "On,Inv
            // +3.5 dB", off at -6 gives "Off -6.0 dB", and 0 shows as "0.0" with no sign.
            if (Gain > 0)
            {
                return String.Format("{0}{1} +{2:0.0} dB", OnDisplay, InvDisplay, Gain);
            }
            else
            {
                return String.Format("{0}{1} {2:0.0} dB", OnDisplay, InvDisplay, Gain);
            }
        }

        public override string GetDescription()
        {
            return String.Format("routing channel {0} input {1}", this.Channel, this.FunctionIndex);
        }
    }
}
