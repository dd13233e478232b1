/*
 * Holds the device-wide standby delay. Writes through Time mark the value Changed and raise
 * NewData. Load takes the delay from another AutoPowerSave under lockObject without touching
 * Changed, then raises NewData outside the lock.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Minutes without signal after which the device goes to standby; 0 switches it off.
    /// </summary>
    public class AutoPowerSave : DataType
    {
        public AutoPowerSave(int deviceAddr, int time)
            : base(typeof(SetAutoPowerSave), typeof(GetAutoPowerSave), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            // Going through the setter marks a new instance Changed at once, even for time 0;
            // NewData has no subscribers yet at this point.
            this.Time = time;
        }

        private int time;
        public int Time
        {
            get { return time; }
            set { lock (lockObject) { time = value; this.Changed = true; } this.emitNewData(); }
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
            AutoPowerSave autoPowerSave = data as AutoPowerSave;
            // Null or another type is ignored, and no NewData is raised.
            if (autoPowerSave == null) return;

            lock (lockObject)
            {
                this.time = autoPowerSave.Time;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "auto power save";
        }
    }
}
