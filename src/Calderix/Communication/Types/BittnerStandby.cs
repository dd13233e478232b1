using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Standby of an amplifier with its own mains control; while its mains are off this is the only value the send loop sends.
    /// </summary>
    public class BittnerStandby : DataType
    {
        public BittnerStandby(int deviceAddr)
            : base(typeof(SetBittnerStandby), typeof(GetBittnerStandby), deviceAddr, 0, 0, 0, 0, ChannelType.None)
        {
            this.Standby = false;
        }

        private bool standby;
        public bool Standby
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
            BittnerStandby bittnerStandby = data as BittnerStandby;
            if (bittnerStandby == null) return;

            lock (lockObject)
            {
                this.standby = bittnerStandby.Standby;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return Standby ? "Standby" : "On";
        }

        public override string GetDescription()
        {
            return "amplifier standby";
        }
    }
}
