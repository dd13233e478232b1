/*
 * Holds one device status snapshot: amplifier channel flags, input flags, temperature and supply
 * voltage. Load fills the snapshot by copying from another Controls instance, then raises NewData.
 * GetStatusId and GetAesStatus turn the loaded values into summary codes. GetStatusId also reads
 * ampChannels and check48V. These are set only through SetNumAmpChannels and Enable48VCheck, and
 * default to 0 and false, so until then it skips the channel and voltage tests.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Device status: amplifier channel states, input states, temperature and supply voltage. Every
    /// query returns -1 until a load has happened.
    /// </summary>
    public class Controls : DataType
    {
        /// <summary>
        /// true marks a working amplifier channel; a false entry among the first ampChannels
        /// entries makes GetStatusId report a fault.
        /// </summary>
        private bool[] ampstat;
        /// <summary>
        /// One flag per input. GetAesStatus reads entry channel-1.
        /// </summary>
        private bool[] inputstat;
        private float temperature;
        private int voltage;
        private int ampChannels;
        private bool check48V;

        /// <summary>
        /// Set only by Load and never cleared, so once one load succeeds the queries stop returning
        /// -1.
        /// </summary>
        private bool loadedDataReady;

        public int Voltage
        {
            get { return voltage; }
        }

        /// <summary>
        /// Load replaces ampstat with the source's array, so this count must fit the length of each
        /// array that gets loaded.
        /// </summary>
        public void SetNumAmpChannels(int numChannels)
        {
            this.ampChannels = numChannels;
        }

        public void Enable48VCheck(bool checkVoltage)
        {
            this.check48V = checkVoltage;
        }

        public bool Check48VEnabled
        {
            get { return this.check48V; }
        }

        /// <summary>
        /// The constructors that take readings keep the caller's arrays by reference, not copies.
        /// They leave loadedDataReady false, so this object's own queries still return -1. The
        /// first two also leave voltage at 0.
        /// </summary>
        public Controls(int deviceAddr, bool[] ampstat, float temperature)
            : base(typeof(ReadControls), typeof(ReadControls), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.ampstat = ampstat;
            this.inputstat = new bool[8];
            this.temperature = temperature;
        }

        public Controls(int deviceAddr, bool[] ampstat, float temperature, bool[] inputstat)
            : base(typeof(ReadControls), typeof(ReadControls), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.ampstat = ampstat;
            this.inputstat = inputstat;
            this.temperature = temperature;
        }

        public Controls(int deviceAddr, bool[] ampstat, float temperature, bool[] inputstat, int voltage)
            : base(typeof(ReadControls), typeof(ReadControls), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.ampstat = ampstat;
            this.inputstat = inputstat;
            this.temperature = temperature;
            this.voltage = voltage;
        }

        public Controls(int deviceAddr)
            : base(typeof(ReadControls), typeof(ReadControls), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.ampstat = new bool[8];
            this.inputstat = new bool[8];
            // -200 lies outside -20..82.1, so TemperatureValid is false until data arrives.
            this.temperature = (float)-200;
        }

        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            // Input that is not a Controls is ignored, and NewData is not raised.
            Controls controls = data as Controls;
            if (controls == null) return;

            lock (lockObject)
            {
                // The source's arrays are shared, not copied. ampChannels and check48V are not
                // taken from the source; they keep this instance's settings.
                this.ampstat = controls.AmpStatArray;
                this.temperature = controls.Temperature;
                this.inputstat = controls.InputStatArray;

                this.voltage = controls.Voltage;

                this.loadedDataReady = true;
            }

            // Raised after the lock is released, so handlers run without holding lockObject.
            this.emitNewData();
        }

        public override event EventHandler NewData;
        private void emitNewData()
        {
            // With no subscribers the event is null and nothing is raised.
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }

        public bool[] AmpStatArray
        {
            get { return this.ampstat; }
        }

        public bool[] InputStatArray
        {
            get { return this.inputstat; }
        }

        public float Temperature
        {
            get { return this.temperature; }
        }


        /// <summary>
        /// Returns 0 for OK, 1 for warning, 2 for fault and -1 before any load. A warning never
        /// lowers a fault found by an earlier test: a failed amp channel at 65 degrees gives 2.
        /// </summary>
        public int GetStatusId()
        {
            int status = 0;

            if (this.loadedDataReady)
            {
                // ampChannels must not exceed the ampstat length, or indexing throws.
                for (int i = 0; i < this.ampChannels; i++)
                {
                    if (!this.ampstat[i])
                    {
                        status = 2;
                    }
                }
    
                if (TemperatureValid)
                {
                    // Boundaries are strict: exactly 70 gives a warning and exactly 60 adds
                    // nothing. An out-of-range reading skips this test entirely.
                    if (this.temperature > 70)
                    {
                        status = 2;
                    }
                    else if (this.temperature > 60)
                    {
                        status = Math.Max(status, 1);
                    }
                }

                // The voltage check runs only when enabled. Below 30 or above 52 gives 2; 30 to 39
                // gives 1.
                if (this.check48V)
                {
                    // From 40 to 52 inclusive the voltage adds nothing. For example, at 65 degrees
                    // with all channels working, 35 V gives 1, 25 V gives 2, and 52 V leaves the
                    // warning at 1.
                    if (this.voltage < 30)
                    {
                        status = 2;
                    }
                    else if (this.voltage < 40)
                    {
                        status = Math.Max(status, 1);
                    }
                    else if (this.voltage > 52)
                    {
                        status = 2;
                    }
                }
            }
            else
            {
                status = -1;
            }

            return status;
        }

        /// <summary>
        /// Channels count from 1. 0 means the input is present, 1 means it is not, and -1 means not
        /// loaded or out of range.
        /// </summary>
        public int GetAesStatus(int channel)
        {
            if (!this.loadedDataReady)
            {
                return -1;
            }

            // Channel 1 maps to index 0, so channel 0, negative channels and channels past the
            // array length all give -1.
            int channelIndex = channel - 1;

            if (channelIndex >= 0 && channelIndex < this.inputstat.Length)
            {
                if (this.inputstat[channelIndex])
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return -1;
            }
        
        }

        public bool TemperatureValid
        {
            get
            {
                // Both ends are inclusive, so exactly -20 and 82.1 count as valid.
                if (this.temperature < -20 || this.temperature > 82.1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

    }
}
