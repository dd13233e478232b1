using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Locks the controls on the front panel of a device.
    /// </summary>
    public class Locks : DataType
    {
        public Locks(int deviceAddr, bool locked)
            : base(typeof(SetLocks), typeof(GetLocks), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.On = locked;
        }

        private bool on;
        public bool On
        {
            get { return on; }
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
            Locks locks = data as Locks;
            if (locks == null) return;

            lock (lockObject)
            {
                this.on = locks.On;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return On ? "On" : "Off";
        }

        public override string GetDescription()
        {
            return "front panel lock";
        }
    }
}
