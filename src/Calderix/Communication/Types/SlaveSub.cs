/*
 * Holds one on/off flag of a device, addressed at 1/1 with no channel, that travels through the
 * SetSlaveSub and GetSlaveSub commands. Setting On stores the value under lockObject, marks it
 * Changed and raises NewData, while Load copies another SlaveSub's value straight into the field.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Makes a device follow its master as a subwoofer.
    /// </summary>
    public class SlaveSub : DataType
    {
        public SlaveSub(int deviceAddr, bool sub)
            : base(typeof(SetSlaveSub), typeof(GetSlaveSub), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            // Assigning through On rather than the field marks a new SlaveSub as Changed and
            // raises NewData.
            this.On = sub;
        }

        private bool on;
        public bool On
        {
            get { return on; }
            // NewData is raised after the lock is released, so handlers run outside lockObject.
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
            SlaveSub slaveSub = data as SlaveSub;
            // Data of any other type is ignored without raising NewData.
            if (slaveSub == null) return;

            lock (lockObject)
            {
                this.on = slaveSub.On;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return On ? "On" : "Off";
        }

        public override string GetDescription()
        {
            return "slave sub";
        }
    }
}
