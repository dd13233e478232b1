/*
 * Mirrors the amplifier preset that the device reports for one output channel. The fields have no
 * setters: the constructor fills them, and Load replaces all four from another instance under
 * lockObject. Load then raises NewData outside the lock and leaves Changed as it was.
 * IsAmpDataValid tells callers whether gain and power carry real values.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// The amplifier preset a channel runs: its number in the amplifier list, name, gain (dB)
    /// and peak power (W).
    /// </summary>
    public class CurrentAmplifierPreset : DataType
    {
        public const int MaxLength = 16;

        /// <summary>
        /// This constructor passes gain 0 and power 0, so IsAmpDataValid stays false until Load
        /// brings real values.
        /// </summary>
        public CurrentAmplifierPreset(int deviceAddr, int dspAddrMsb, int channel, int nr, string name)
            : this(deviceAddr, dspAddrMsb, channel, nr, name, 0, 0)
        {
        }

        public CurrentAmplifierPreset(int deviceAddr, int dspAddrMsb, int channel, int nr, string name, double gain, int pwrPeak)
            : base(typeof(SetCurrentAmplifierPreset), typeof(GetCurrentAmplifierPreset), deviceAddr, dspAddrMsb, 1, channel, 1, ChannelType.Output)
        {
            this.nr = nr;
            // A null name becomes an empty string. The name is kept at its full length and is not
            // cut to MaxLength.
            this.name = name == null ? "" : name;
            this.gain = gain;
            this.pwrPeak = pwrPeak;
        }

        private int nr;
        public int Nr
        {
            get { return nr; }
        }

        private string name;
        public string Name
        {
            get { return name; }
        }

        private double gain;
        public double Gain
        {
            get { return gain; }
        }

        private int pwrPeak;
        public int PwrPeak
        {
            get { return pwrPeak; }
        }

        /// <summary>
        /// Gain and power are only known when both are above 0.
        /// </summary>
        public bool IsAmpDataValid()
        {
            // Gain 6.5 with power 0 gives false, because both values must be above 0.
            return gain > 0 && pwrPeak > 0;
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
            CurrentAmplifierPreset preset = data as CurrentAmplifierPreset;
            // Null or another type is ignored, and no NewData is raised.
            if (preset == null) return;

            lock (lockObject)
            {
                this.nr = preset.Nr;
                this.name = preset.Name;
                this.gain = preset.Gain;
                this.pwrPeak = preset.PwrPeak;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return Name;
        }

        public override string GetDescription()
        {
            return String.Format("amplifier preset channel {0}", this.Channel);
        }
    }
}
