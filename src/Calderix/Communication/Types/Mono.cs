using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Mono mode of a device: both outputs play the sum of the inputs.
    /// </summary>
    public class Mono : DataType
    {
        public Mono(int deviceAddr, bool mono)
            : base(typeof(SetMono), typeof(GetMono), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.On = mono;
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
            Mono mono = data as Mono;
            if (mono == null) return;

            lock (lockObject)
            {
                this.on = mono.On;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return On ? "On" : "Off";
        }

        public override string GetDescription()
        {
            return "mono";
        }
    }
}
