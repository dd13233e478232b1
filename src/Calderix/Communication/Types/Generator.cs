/*
 * Holds a test generator as a frequency, a level and a set of signal flags, at address LSB and
 * function index 1, sent with SetGenerator and read with GetGenerator. Each setter marks the value
 * Changed and raises NewData. On is a view over Flags. Load copies all three values from another
 * Generator without marking it.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Test signal generator of a channel (or the device's master generator, ChannelType.Special):
    /// frequency (Hz), level (dB) and the signal it plays; Flag.None switches it off.
    /// </summary>
    public class Generator : DataType
    {
        [Flags]
        public enum Flag
        {
            None = 0,
            Sine = 1,
            PinkNoise = 2,
            WhiteNoise = 4,
        }

        public Generator(int deviceAddr, int dspAddrMsb, int channel, int freq, double level, int flags, ChannelType channelType)
            : base(typeof(SetGenerator), typeof(GetGenerator), deviceAddr, dspAddrMsb, 1, channel, 1, channelType)
        {
            this.Freq = freq;
            this.Level = level;
            // The int is cast without a check, so 3 gives Sine | PinkNoise, and a value with no
            // named bit is kept as it is.
            this.Flags = (Flag)flags;
        }

        private int freq;
        public int Freq
        {
            get { return freq; }
            set { lock (lockObject) { freq = value; this.Changed = true; } this.emitNewData(); }
        }

        private double level;
        public double Level
        {
            get { return level; }
            set { lock (lockObject) { level = value; this.Changed = true; } this.emitNewData(); }
        }

        private Flag flags;
        public Flag Flags
        {
            get { return flags; }
            set { lock (lockObject) { flags = value; this.Changed = true; } this.emitNewData(); }
        }

        /// <summary>
        /// On plays a sine; Off sets Flag.None.
        /// </summary>
        public bool On
        {
            // Any set bit counts as on, so PinkNoise alone reads as true.
            get { return flags != Flag.None; }
            // Switching on always selects Sine alone: a generator playing PinkNoise that is set On
            // true ends up playing a sine. The change goes through Flags, so it is marked Changed
            // and raises NewData.
            set { Flags = value ? Flag.Sine : Flag.None; }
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
            Generator generator = data as Generator;
            if (generator == null) return;

            lock (lockObject)
            {
                this.freq = generator.Freq;
                this.level = generator.Level;
                this.flags = generator.Flags;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return this.ChannelType.ToString() + " " + String.Format("generator channel {0}", this.Channel);
        }
    }
}
