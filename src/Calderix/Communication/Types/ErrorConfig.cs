using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Whether the amplifier reports an error in its status for one kind of speaker fault (index 1:
    /// a missing pilot tone). The index is the address LSB and the function index.
    /// </summary>
    public class ErrorConfig : DataType
    {
        public ErrorConfig(int deviceAddr, int index, bool value)
            : base(typeof(SetErrorConfig), typeof(GetErrorConfig), deviceAddr, 1, index, 0, index, ChannelType.None)
        {
            this.On = value;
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
            ErrorConfig errorConfig = data as ErrorConfig;
            if (errorConfig == null) return;

            lock (lockObject)
            {
                this.on = errorConfig.On;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return On ? "On" : "Off";
        }

        public override string GetDescription()
        {
            return String.Format("error config {0}", this.FunctionIndex);
        }
    }
}
