using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Standby of a device (CommandId.Standby, 0x0C: address 0/0, one byte, 1 standby, 0 on).
    /// </summary>
    public class Standby : DataType
    {
        public Standby(int deviceAddr, bool standby)
            : base(typeof(SetStandby), typeof(GetStandby), deviceAddr, 0, 0, 0, 0, ChannelType.None)
        {
            this.IsStandby = standby;
        }

        private bool standby;
        public bool IsStandby
        {
            get { return standby; }
            set { lock (lockObject) { standby = value; this.Changed = true; } this.emitNewData(); }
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
            Standby standby = data as Standby;
            if (standby == null) return;

            lock (lockObject)
            {
                this.standby = standby.IsStandby;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return IsStandby ? "Standby" : "On";
        }

        public override string GetDescription()
        {
            return "standby";
        }
    }
}
