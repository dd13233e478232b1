using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// One stored amplifier preset of a device: name, gain (dB) and peak power (W) of the
    /// amplifier. The preset number is the address LSB and the function index.
    /// </summary>
    public class AmplifierPreset : DataType
    {
        public const int MaxLength = 16;

        public AmplifierPreset(int deviceAddr, int nr, string name)
            : this(deviceAddr, nr, name, 0, 0)
        {
        }

        public AmplifierPreset(int deviceAddr, int nr, string name, double gain, int pwrPeak)
            : base(typeof(SetAmplifierPreset), typeof(GetAmplifierPreset), deviceAddr, 1, nr, 0, nr, ChannelType.None)
        {
            this.Name = name;
            this.Gain = gain;
            this.PwrPeak = pwrPeak;
        }

        public int Nr
        {
            get { return this.FunctionIndex; }
        }

        private string name;
        public string Name
        {
            get { return name; }
            // Longer names are cut to 16 characters and trailing whitespace is removed.
            set
            {
                lock (lockObject)
                {
                    name = CutName(value, MaxLength);
                    this.Changed = true;
                }
                this.emitNewData();
            }
        }

        private double gain;
        public double Gain
        {
            get { return gain; }
            set { lock (lockObject) { gain = value; this.Changed = true; } this.emitNewData(); }
        }

        private int pwrPeak;
        public int PwrPeak
        {
            get { return pwrPeak; }
            set { lock (lockObject) { pwrPeak = value; this.Changed = true; } this.emitNewData(); }
        }

        /// <summary>
        /// An empty preset has no gain and power: both must be above 0.
        /// </summary>
        public bool IsAmpDataValid()
        {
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

        public override void Load(DataType data)
        {
            AmplifierPreset preset = data as AmplifierPreset;
            if (preset == null) return;

            lock (lockObject)
            {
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
            return String.Format("amplifier preset {0}", this.Nr);
        }
    }
}
