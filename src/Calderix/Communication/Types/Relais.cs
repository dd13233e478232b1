using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// One relay of a device, closed while On. The number is the address LSB and the function index.
    /// </summary>
    public class Relais : DataType
    {
        public Relais(int deviceAddr, int number)
            : base(typeof(SetRelais), typeof(GetRelais), deviceAddr, 1, number, 0, number, ChannelType.None)
        {
            this.On = false;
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
            Relais relais = data as Relais;
            if (relais == null) return;

            lock (lockObject)
            {
                this.on = relais.On;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return On ? "On" : "Off";
        }

        public override string GetDescription()
        {
            return String.Format("relais {0}", this.FunctionIndex);
        }
    }
}
