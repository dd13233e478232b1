using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Focus delay (ms) of one speaker of a line focus device: channel is the focus group (1 or 2),
    /// index the speaker. Sent as SetFocusDelay (1/100 ms), so clamped to 0..655.35.
    /// </summary>
    public class FocusDelay : DataType
    {
        public const double MaxDelay = 655.35;

        public FocusDelay(int deviceAddr, int channel, int index, double delay)
            : base(typeof(SetFocusDelay), typeof(GetFocusDelay), deviceAddr, channel, index)
        {
            // The device keeps its value until the focus panel sets a new one, so a new focus delay
            // is not marked changed.
            this.delay = delay;
        }

        private double delay;
        public double Delay
        {
            get { return delay; }
            set { lock (lockObject) { delay = RangeControl.MinMax(value, 0, MaxDelay); this.Changed = true; } this.emitNewData(); }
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
            FocusDelay focusDelay = data as FocusDelay;
            if (focusDelay == null) return;

            lock (lockObject)
            {
                this.delay = focusDelay.Delay;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return String.Format("focus delay {0} speaker {1}", this.Channel, this.FunctionIndex);
        }
    }
}
