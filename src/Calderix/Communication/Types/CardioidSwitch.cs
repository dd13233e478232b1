/*
 * Holds one device-wide cardioid on/off value at address 1/1 with channel 0. Setting On marks it
 * Changed for the send loop and raises NewData, while Load takes a device's value without marking
 * it.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Switches a speaker between cardioid and normal radiation (one per device).
    /// </summary>
    public class CardioidSwitch : DataType
    {
        public CardioidSwitch(int deviceAddr, bool cardioid)
            : base(typeof(SetCardioidSwitch), typeof(GetCardioidSwitch), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            // Going through the setter marks even a new switch Changed, so its initial value is
            // sent.
            this.On = cardioid;
        }

        private bool on;
        public bool On
        {
            get { return on; }
            // NewData is raised after the lock is released, so handlers run outside it.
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

        /// <summary>
        /// The loaded value is written to the field, so Changed stays as it was.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            CardioidSwitch cardioidSwitch = data as CardioidSwitch;
            if (cardioidSwitch == null) return;

            lock (lockObject)
            {
                // The trigger is ignored here, so a value loaded from a file is not marked for
                // sending either.
                this.on = cardioidSwitch.On;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return On ? "On" : "Off";
        }

        public override string GetDescription()
        {
            return "cardioid switch";
        }
    }
}
