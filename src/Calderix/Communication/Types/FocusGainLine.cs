using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Focus gain (dB) of one speaker of a line focus device: channel is the focus group (1 or 2),
    /// index the speaker. Sent as SetGainLine (1/10 dB).
    /// </summary>
    public class FocusGainLine : DataType
    {
        public FocusGainLine(int deviceAddr, int channel, int index, double gain)
            : base(typeof(SetGainLine), typeof(GetGainLine), deviceAddr, channel, index)
        {
            // The device keeps its value until the focus panel sets a new one, so a new focus gain
            // is not marked changed.
            this.gain = gain;
        }

        private double gain;
        public double Gain
        {
            get { return gain; }
            set { lock (lockObject) { gain = value; this.Changed = true; } this.emitNewData(); }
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
            FocusGainLine focusGainLine = data as FocusGainLine;
            if (focusGainLine == null) return;

            lock (lockObject)
            {
                this.gain = focusGainLine.Gain;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return String.Format("focus gain {0} speaker {1}", this.Channel, this.FunctionIndex);
        }
    }
}
