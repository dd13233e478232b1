/*
 * Holds a device's level readings as one int array, with ReadSignals in both command slots. Output
 * channels take the first entries and input channels start at inputSignalIndex. The two getters
 * map 1-based channel numbers onto that layout and return -100 for any channel they cannot
 * resolve. Load replaces the array only when the incoming readings differ, so NewData fires only
 * when something has actually changed.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    public class Signals : DataType
    {
        public Signals(int deviceAddr, int[] signals, int outputs, int inputs, int inputSignalIndex)
            : base(typeof(ReadSignals), typeof(ReadSignals), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.signals = signals;
            this.outputs = outputs;
            this.inputs = inputs;
            this.inputSignalIndex = inputSignalIndex;
        }

        /// <summary>
        /// Leaves outputs and inputs at 0, so both getters return -100 for every channel on an
        /// object built this way.
        /// </summary>
        public Signals(int deviceAddr, int[] signals)
            : base(typeof(ReadSignals), typeof(ReadSignals), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.signals = signals;
        }

        private int[] signals;
        private int outputs;
        private int inputs;
        private int inputSignalIndex;

        public int GetOutputSignal(int outputChannel)
        {
            // Stays -100 when the channel is outside 1..outputs, when the array is null, or when
            // the index lies past the end of the array.
            int signal = -100;

            if (outputChannel > 0 && outputChannel <= this.outputs)
            {
                int channelIndex = outputChannel - 1;

                if (this.SignalArray != null)
                {
                    if (channelIndex < this.SignalArray.Length)
                    {
                        signal = this.SignalArray[channelIndex];
                    }
                }
            }

            return signal;
        }

        public int GetInputSignal(int inputChannel)
        {
            int signal = -100;

            if (inputChannel > 0 && inputChannel <= this.inputs)
            {
                // Input positions are offset past the outputs: with inputSignalIndex 8, input 2
                // reads index 9.
                int channelIndex = this.inputSignalIndex + inputChannel - 1;

                if (this.SignalArray != null)
                {
                    if (channelIndex < this.SignalArray.Length)
                    {
                        signal = this.SignalArray[channelIndex];
                    }
                }
            }

            return signal;
        }

        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            Signals signals = data as Signals;
            if (signals == null) return;

            // A null current array or a length mismatch counts as a change; otherwise each element
            // is compared.
            bool changed = false;

            lock (lockObject)
            {
                if (this.signals != null)
                {
                    if (this.signals.Length == signals.SignalArray.Length)
                    {
                        for (int i = 0; i < (this.signals).Length; i++)
                        {
                            if (this.signals[i] != signals.SignalArray[i])
                            {
                                changed = true;
                            }
                        }
                    }
                    else
                    {
                        changed = true;
                    }
                }
                else
                {
                    changed = true;
                }
            }

            if (changed)
            {
                // Takes the incoming array itself, not a copy, so both objects then refer to the
                // same array.
                this.signals = signals.SignalArray;
                this.emitNewData();
            }
        }

        public override event EventHandler NewData;
        private void emitNewData()
        {
            if (this.NewData != null)
            {
                this.NewData(this, new EventArgs());
            }
        }

        public int[] SignalArray
        {
            get { return this.signals; }
        }
    }
}
