/*
 * Models a channel volume: a gain in dB bounded to -80..+12 plus on and invert switches, written
 * with SetVolume and read with GetVolume. Each gain write also records in GainDelta how far the
 * stored gain moved, and that value stays until the next write or a call to ResetDelta. Load
 * copies a received Volume between LinkControl events raised with false before and true after.
 * WillEdit is a separate event, raised only when a caller invokes EmitWillEdit.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    public class Volume : DataType
    {
        public Volume(int deviceAddr, int dspAddrMsb, int channel, double gain, int flags, ChannelType channelType = ChannelType.None)
            : base(typeof(SetVolume), typeof(GetVolume), deviceAddr, dspAddrMsb, 1, channel, 1, channelType)
        {
            Gain = gain;
            Flags = flags;
        }

        /// <summary>
        /// Copies the address fields, function index and channel type from the source, then sets
        /// gain and flags through the setters.
        /// </summary>
        public Volume(Volume volume)
            : base(typeof(SetVolume), typeof(GetVolume), volume.DeviceAddr, volume.DspAddrMsb, volume.DspAddrLsb, volume.Channel, volume.FunctionIndex, volume.ChannelType)
        {
            Gain = volume.Gain;
            Flags = volume.Flags;
        }

        public Volume(int deviceAddr, int dspAddrMsb, int channel, double gain, bool on, bool inv, ChannelType channelType = ChannelType.None)
            : base(typeof(SetVolume), typeof(GetVolume), deviceAddr, dspAddrMsb, 1, channel, 1, channelType)
        {
            Gain = gain;
            On = on;
            Inv = inv;
        }

        public Volume(int deviceAddr, int dspAddrMsb, int channel, double gain, bool on, ChannelType channelType = ChannelType.None)
            : base(typeof(SetVolume), typeof(GetVolume), deviceAddr, dspAddrMsb, 1, channel, 1, channelType)
        {
            Gain = gain;
            On = on;
            Inv = false;
        }

        public const double MaxGain = 12;
        public const double DefaultGain = 0;
        public const double MinGain = -80;

        private double gain;
        private bool on;
        private bool inv;

        private double delta;

        public bool On
        {
            get { return on; }
            set
            {
                // Assigning the current value does nothing: it sets no Changed and raises no
                // NewData. Inv, by contrast, always marks the object and raises NewData.
                if (on != value)
                {
                    lock (lockObject)
                    {
                        on = value;
                        this.Changed = true;
                    }
                    this.emitNewData();
                }
            }
        }

        public bool Inv
        {
            get { return inv; }
            set { lock (lockObject) { inv = value; this.Changed = true; } this.emitNewData(); }
        }

        public int Flags
        {
            get { int flags = 0; if (on) { flags += 1; } if (Inv) { flags += 2; } return flags; }
            // Writes both fields directly inside one lock and raises NewData once. Bit 0 sets on,
            // bit 1 sets inv, and higher bits are ignored. Unlike On, it marks Changed even when
            // the flags are unchanged.
            set { lock (lockObject) { if ((value & 0x01) == 0x01) { on = true; } else { on = false; } if ((value & 0x02) == 0x02) { inv = true; } else { inv = false; } this.Changed = true; } this.emitNewData(); }
        }

        /// <summary>
        /// Reports only the change made by the last write, not a running total.
        /// </summary>
        public double GainDelta { get { return this.delta; } }
        public void ResetDelta()
        {
            lock (lockObject)
            {
                this.delta = 0;
            }
        }

        public double Gain
        {
            get { return gain; }
            set
            {
                lock (lockObject)
                {
                    double previousGain = gain;
                    gain = RangeControl.MinMax(value, MinGain, MaxGain);
                    // Measured on the stored value after bounding: going from -10 to -4 gives 6,
                    // and going from -4 back to -10 gives -6.
                    this.delta = gain - previousGain;
                }
                this.Changed = true;
                this.emitNewData();
            }
        }

        public override event EventHandler NewData;
        public event EventHandler WillEdit;
        /// <summary>
        /// Lets a caller announce an edit to WillEdit subscribers; nothing else in this class calls
        /// it.
        /// </summary>
        public void EmitWillEdit()
        {
            if (this.WillEdit != null)
            {
                this.WillEdit(this, new EventArgs());
            }
        }
        private void emitNewData()
        {
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }
        
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            Volume volume = data as Volume;
            if (volume == null) return;

            // Link handlers get false before the fields change and true after NewData, so NewData
            // handlers run while links are switched off.
            this.DisableLinks();

            // Fields are assigned directly, so the gain is not bounded again and GainDelta and
            // Changed keep their values.
            this.gain = volume.Gain;
            this.on = volume.On;
            this.inv = volume.Inv;
            this.emitNewData();

            this.EnableLinks();
        }

        /// <summary>
        /// Handlers receive a LinkEventArgs built with false from DisableLinks and with true from
        /// EnableLinks.
        /// </summary>
        public event LinkEventHandler LinkControl;
        public void DisableLinks()
        {
            if (this.LinkControl != null)
            {
                this.LinkControl(this, new LinkEventArgs(false));
            }
        }
        public void EnableLinks()
        {
            if (this.LinkControl != null)
            {
                this.LinkControl(this, new LinkEventArgs(true));
            }
        }

        public override string ToString()
        {
            string OnDisplay = "Off";
            if (On) { OnDisplay = "On"; }
            string InvDisplay = "";
            if (Inv) { InvDisplay = ",Inv"; }

            // Example: gain 2 while on gives "On +2.0 dB", and -12.5 while off and inverted gives
            // "Off,Inv -12.5 dB".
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
            return this.ChannelType.ToString() + " " + String.Format("volume channel {0}", this.Channel);
        }
    }
}
