/*
 * Holds one measured signal value for a device channel and io selector, using ReadPrecisionSignal
 * in both command slots. Value changes only when Load copies it from a received PrecisionSignal,
 * and Load then raises NewData.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    public class PrecisionSignal : DataType
    {
        /// <summary>
        /// The index argument becomes the base function index, while io is kept only in this
        /// object.
        /// </summary>
        public PrecisionSignal(int deviceAddr, int dspAddrMsb, int dspAddrLsb, int channel, int index, int io, double signal, ChannelType channelType = ChannelType.None)
            : base(typeof(ReadPrecisionSignal), typeof(ReadPrecisionSignal), deviceAddr, dspAddrMsb, dspAddrLsb, channel, index, channelType)
        {
            this.signal = signal;
            this.io = io;
        }

        private double signal;

        private int io;
        public int Io
        {
            get { return io; }
        }

        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            PrecisionSignal precisionSignal = data as PrecisionSignal;
            if (precisionSignal == null) return;

            lock (lockObject)
            {
                // Copies only the signal, so Io keeps the value it got in the constructor.
                this.signal = precisionSignal.Value;
            }

            this.emitNewData();
        }

        public override event EventHandler NewData;
        private void emitNewData()
        {
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }

        public double Value
        {
            get { return this.signal; }
        }
    }
}
