using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Delay (ms) of one channel, clamped to 0..MaxDelay. Like DynamicGain it can hold a pending
    /// "stack" delay that is applied only while stacking is enabled.
    /// </summary>
    public class SystemDelay : DataType
    {
        /// <summary>
        /// Used when no maximum is given (files, imports); the same as the device XML default.
        /// </summary>
        public const double DefaultMaxDelay = 640.62;

        public SystemDelay(int deviceAddr, int dspAddrMsb, int channel, double delay, bool on, double maxDelay, ChannelType channelType)
            : base(typeof(SetSystemDelay), typeof(GetSystemDelay), deviceAddr, dspAddrMsb, 1, channel, 1, channelType)
        {
            this.maxDelay = maxDelay;
            this.Delay = delay;
            this.On = on;
        }

        public SystemDelay(int deviceAddr, int dspAddrMsb, int channel, double delay, bool on, ChannelType channelType)
            : this(deviceAddr, dspAddrMsb, channel, delay, on, DefaultMaxDelay, channelType)
        {
        }

        public SystemDelay(SystemDelay systemDelay)
            : base(typeof(SetSystemDelay), typeof(GetSystemDelay), systemDelay.DeviceAddr, systemDelay.DspAddrMsb, systemDelay.DspAddrLsb, systemDelay.Channel, systemDelay.FunctionIndex, systemDelay.ChannelType)
        {
            this.maxDelay = systemDelay.MaxDelay;
            this.Delay = systemDelay.Delay;
            this.On = systemDelay.On;
        }

        private double maxDelay;
        public double MaxDelay
        {
            get { return maxDelay; }
        }

        private double delay;
        public double Delay
        {
            get { return delay; }
            // Clamped to 0..MaxDelay: with the default maximum, 700 is stored as 640.62.
            set { lock (lockObject) { delay = RangeControl.MinMax(value, 0, maxDelay); this.Changed = true; } this.emitNewData(); }
        }

        private bool on;
        public bool On
        {
            get { return on; }
            set { lock (lockObject) { on = value; this.Changed = true; } this.emitNewData(); }
        }

        private bool stackEnabled;
        public bool StackEnabled { get { return stackEnabled; } }

        private double stackDelay;
        private bool stackNewData;
        /// <summary>
        /// While stacking is disabled, the delay is only remembered and marked pending. EnableStack
        /// applies it later through Delay, which clamps it and sets Changed.
        /// </summary>
        public void SetStackDelay(double delay)
        {
            this.stackDelay = delay;
            if (this.stackEnabled)
            {
                stackNewData = false;
                this.Delay = stackDelay;
            }
            else
            {
                stackNewData = true;
            }
        }

        public void EnableStack()
        {
            // In readback mode stacking is never enabled, so a pending stack delay stays pending.
            if (Readback) return;

            this.stackEnabled = true;
            if (stackNewData)
            {
                SetStackDelay(stackDelay);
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
        /// Loaded values skip clamping and leave Changed untouched.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            SystemDelay systemDelay = data as SystemDelay;
            if (systemDelay == null) return;

            lock (lockObject)
            {
                this.delay = systemDelay.Delay;
                this.on = systemDelay.On;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return this.ChannelType.ToString() + " " + String.Format("delay channel {0}", this.Channel);
        }
    }
}
