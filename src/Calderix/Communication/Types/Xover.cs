/*
 * Represents one crossover filter on a channel: a high-pass or low-pass type, an on switch and a
 * corner frequency bounded to 10..20000, written with SetXover and read with GetXover. Each
 * constructor sets Type first and then stores TypeInt into the base index, so the type must be
 * assigned before that step. Flags and On drive the switch, Frequency goes through
 * RangeControl.MinMax, and Load accepts data only from an Xover of the same Type.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    public class Xover : DataType
    {
        /// <summary>
        /// dspAddrLsb is passed both as the low address and as the function index.
        /// </summary>
        public Xover(int deviceAddr, int dspAddrMsb, int dspAddrLsb, int channel, int frequency, XoverType type, bool on, ChannelType channelType = ChannelType.None)
            : base(typeof(SetXover), typeof(GetXover), deviceAddr, dspAddrMsb, dspAddrLsb, channel, dspAddrLsb, channelType)
        {
            this.Type = type;
            this.index = TypeInt;
            this.On = on;
            this.Frequency = frequency;
        }

        /// <summary>
        /// Passes function index 0 and ChannelType.None to the base, then copies the type, switch
        /// and frequency from the source.
        /// </summary>
        public Xover(Xover xover)
            : base(typeof(SetXover), typeof(GetXover), xover.DeviceAddr, xover.DspAddrMsb, xover.DspAddrLsb, xover.Channel, 0, ChannelType.None)
        {
            this.Type = xover.Type;
            this.index = TypeInt;
            this.On = xover.On;
            this.Frequency = xover.Frequency;
        }

        public const int MaxFrequency = 20000;
        public const int MinFrequency = 10;

        /// <summary>
        /// A plain field: assigning it sets no Changed and raises no NewData.
        /// </summary>
        public XoverType Type;

        private bool on;
        public bool On
        {
            get { return on; }
            set { lock (lockObject) { on = value; this.Changed = true; } this.emitNewData(); }
        }

        private int frequency;
        public int Frequency
        {
            get { return frequency; }
            set { lock (lockObject) { frequency = RangeControl.MinMax(value, MinFrequency, MaxFrequency); this.Changed = true; } this.emitNewData(); }
        }

        public int Flags
        {
            get { if (On) { return 1; } else { return 0; } }
            // The On setter already marks the object and raises NewData; the lock then marks
            // Changed again and raises NewData a second time, so one assignment raises it twice.
            set { if ((value & 0x01) == 0x01) { On = true; } else { On = false; } lock (lockObject) { this.Changed = true; } this.emitNewData(); }
        }

        public int TypeInt
        {
            // HighPass maps to 1 and any other type to 2. The setter accepts only 1 or 2, leaves
            // Type alone for any other value, and never marks Changed.
            get { if (Type == XoverType.HighPass) { return 1; } else { return 2; } }
            set
            {
                lock (lockObject)
                {
                    if (value == 1)
                    {
                        Type = XoverType.HighPass;
                    }
                    else if (value == 2)
                    {
                        Type = XoverType.LowPass;
                    }
                }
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

        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            Xover xover = data as Xover;
            if (xover == null) return;

            // A received filter of the other type is ignored entirely, with no field change and no
            // NewData. A matching one updates frequency and switch directly and leaves Changed as
            // it was.
            if (this.Type == xover.Type)
            {
                this.frequency = xover.Frequency;
                this.on = xover.On;
                this.emitNewData();
            }
        }

        public override string GetDescription()
        {
            // The third text covers any XoverType value other than HighPass and LowPass.
            if (this.Type == XoverType.HighPass)
            {
                return this.ChannelType.ToString() + " " + String.Format("xover highpass channel {0}", this.Channel);
            }
            else if (this.Type == XoverType.LowPass)
            {
                return this.ChannelType.ToString() + " " + String.Format("xover lowpass channel {0}", this.Channel);
            }
            else
            {
                return this.ChannelType.ToString() + " " + String.Format("xover channel {0}", this.Channel);
            }
        }
    }
}
