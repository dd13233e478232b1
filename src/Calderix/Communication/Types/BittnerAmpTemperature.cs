/*
 * Holds two temperature readings of an amplifier. Both are set by the constructor and replaced
 * only by Load. Load copies them from another instance under lockObject, then raises NewData
 * outside the lock; nothing in this class marks the value Changed.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// The two temperatures (°C) an amplifier with its own mains control reports. Read only;
    /// readback status is ignored.
    /// </summary>
    public class BittnerAmpTemperature : DataType
    {
        public BittnerAmpTemperature(int deviceAddr, int temperature1, int temperature2)
            : base(typeof(ReadBittnerAmpTemperature), typeof(ReadBittnerAmpTemperature), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.temperature1 = temperature1;
            this.temperature2 = temperature2;
        }

        private int temperature1;
        public int Temperature1
        {
            get { return temperature1; }
        }

        private int temperature2;
        public int Temperature2
        {
            get { return temperature2; }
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
            BittnerAmpTemperature temperature = data as BittnerAmpTemperature;
            // Null or another type is ignored, and no NewData is raised.
            if (temperature == null) return;

            // Both values are copied in one locked step, so they come from the same reading.
            lock (lockObject)
            {
                this.temperature1 = temperature.Temperature1;
                this.temperature2 = temperature.Temperature2;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "amplifier temperature";
        }
    }
}
