/*
 * Holds the device address and channel a device is paired with, as a DataType tied to the
 * SetStackMate and GetStackMate commands with address MSB and LSB set to 1. The property setters
 * mark the value Changed and raise NewData. Load copies another StackMate's values into the fields
 * without marking Changed, then raises NewData.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// The device (address) and channel a line focus device is stacked with; 0 when it stands
    /// alone.
    /// </summary>
    public class StackMate : DataType
    {
        /// <summary>
        /// The constructor assigns through the setters, so a new instance starts with Changed set.
        /// </summary>
        public StackMate(int deviceAddr, int mateAddr, int mateChannel)
            : base(typeof(SetStackMate), typeof(GetStackMate), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.MateAddr = mateAddr;
            this.MateChannel = mateChannel;
        }

        private int mateAddr;
        public int MateAddr
        {
            get { return mateAddr; }
            // NewData is raised after the lock is released, so handlers that read the properties
            // do not run while lockObject is held.
            set { lock (lockObject) { mateAddr = value; this.Changed = true; } this.emitNewData(); }
        }

        private int mateChannel;
        public int MateChannel
        {
            get { return mateChannel; }
            set { lock (lockObject) { mateChannel = value; this.Changed = true; } this.emitNewData(); }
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
            StackMate stackMate = data as StackMate;
            // A null argument or any other DataType is ignored, and no NewData is raised.
            if (stackMate == null) return;

            lock (lockObject)
            {
                this.mateAddr = stackMate.MateAddr;
                this.mateChannel = stackMate.MateChannel;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "stack mate";
        }
    }
}
