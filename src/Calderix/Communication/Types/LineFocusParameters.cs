using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// One steering parameter of a line focus device: channel 1 or 2 (the beam), function index
    /// 1..12 (position x/y/z, angle, beam, high pass, gain, center, ...), a value and flags. The
    /// focus panel also keeps copies for virtual devices (stacks); VirtualId is that id, while
    /// DeviceAddr stays the id given to the constructor.
    /// </summary>
    public class LineFocusParameters : DataType
    {
        public LineFocusParameters(int id, int ch, int fkt, double value, int flags)
            : base(typeof(SetLineFocusParameters), typeof(GetLineFocusParameters), id, ch, fkt)
        {
            this.virtualId = id;
            this.Value = value;
            this.Flags = flags;
        }

        private int virtualId;
        public int VirtualId
        {
            get { return virtualId; }
            set { virtualId = value; }
        }

        private double value;
        public double Value
        {
            get { return this.value; }
            set { lock (lockObject) { this.value = value; this.Changed = true; } this.emitNewData(); }
        }

        private int flags;
        public int Flags
        {
            get { return flags; }
            set { lock (lockObject) { flags = value; this.Changed = true; } this.emitNewData(); }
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
        /// Takes value and flags; the VirtualId stays. Changed is left as it was.
        /// </summary>
        public override void Load(DataType data)
        {
            LineFocusParameters parameters = data as LineFocusParameters;
            if (parameters == null) return;

            lock (lockObject)
            {
                this.value = parameters.Value;
                this.flags = parameters.Flags;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return String.Format("focus parameter {0} channel {1}", this.FunctionIndex, this.Channel);
        }
    }
}
