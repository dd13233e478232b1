/*
 * Holds one channel's dynamic gain in dB for a device, bounded to -80..+12, with SetDynamicGain as
 * its write command and GetDynamicGain as its read command. Writes through Gain mark the object
 * Changed and raise NewData, while Load copies a received value in without marking it. A second,
 * staged value can be parked with SetStackGain. It reaches Gain only while the stack is enabled,
 * so calling EnableStack after SetStackGain applies the latest parked value.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    public class DynamicGain : DataType
    {
        public const double MaxGain = 12;
        public const double DefaultGain = 0;
        public const double MinGain = -80;

        /// <summary>
        /// Passes a fixed 1 in the two base positions that the copy constructor fills from
        /// DspAddrLsb and FunctionIndex.
        /// </summary>
        public DynamicGain(int deviceAddr, int dspAddrMsb, int channel, double gain, ChannelType channelType = ChannelType.None)
            : base(typeof(SetDynamicGain), typeof(GetDynamicGain), deviceAddr, dspAddrMsb, 1, channel, 1, channelType)
        {
            this.Gain = gain;
        }

        public DynamicGain(DynamicGain dynamicGain)
            : base(typeof(SetDynamicGain), typeof(GetDynamicGain), dynamicGain.DeviceAddr, dynamicGain.DspAddrMsb, dynamicGain.DspAddrLsb, dynamicGain.Channel, dynamicGain.FunctionIndex, dynamicGain.ChannelType)
        {
            this.Gain = dynamicGain.Gain;
        }

        private double gain;
        public double Gain 
        { 
            get { return this.gain; } 
            // Out-of-range input is clamped rather than rejected: 20 stores 12 and -100 stores
            // -80. NewData is raised after the lock is released, so handlers run outside
            // lockObject.
            set
            {
                lock (lockObject)
                {
                    if (value > MaxGain)
                    {
                        this.gain = MaxGain;
                    }
                    else if (value < MinGain)
                    {
                        this.gain = MinGain;
                    }
                    else
                    {
                        this.gain = value;
                    }
                    this.Changed = true;
                }
                this.emitNewData();
            } 
        }

        private bool stackEnabled;
        public bool StackEnabled { get { return stackEnabled; } }

        private double stackGain;
        private bool stackNewData;
        /// <summary>
        /// While the stack is disabled the value is only parked and flagged as pending, and a later
        /// call overwrites it, so only the last parked gain survives. While the stack is enabled
        /// the value goes straight through the Gain setter, which clamps it and raises NewData.
        /// </summary>
        public void SetStackGain(double gain)
        {
            this.stackGain = gain;
            if (this.stackEnabled)
            {
                stackNewData = false;
                this.Gain = stackGain;
            }
            else
            {
                stackNewData = true;
            }
        }

        public void EnableStack()
        {
            // Does nothing while Readback is set, leaving the stack disabled and any parked gain
            // still pending.
            if (Readback) return;

            this.stackEnabled = true;
            // Example: with the stack disabled, SetStackGain(-6) parks -6. EnableStack then runs
            // SetStackGain(-6) again, which now sets Gain to -6 and clears the pending flag.
            if (stackNewData)
            {
                SetStackGain(stackGain);
            }
        }

        public void DisableStack()
        {
            this.stackEnabled = false;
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
        /// Writes the field directly rather than through the setter, so a loaded gain is not
        /// clamped again and Changed is left as it was.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            DynamicGain dynamicGain = data as DynamicGain;
            if (dynamicGain == null) return;

            this.gain = dynamicGain.Gain;
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return this.ChannelType.ToString() + " " + String.Format("dynamic gain channel {0}", this.Channel);
        }
    }
}
