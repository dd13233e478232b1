/*
 * Holds one channel's attack and release times, with the address LSB and function index fixed at 1
 * as in Dynamic, sent with SetDynamicTime and read with GetDynamicTime. Setting either time stores
 * it unclamped, marks the value Changed and raises NewData after the lock is released. Load copies
 * both times from another DynamicTime without marking it. The copy constructor keeps the source's
 * full address.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Attack and release time (ms) of the dynamics of one channel.
    /// </summary>
    public class DynamicTime : DataType
    {
        public DynamicTime(int deviceAddr, int dspAddrMsb, int channel, double attack, double release, ChannelType channelType)
            : base(typeof(SetDynamicTime), typeof(GetDynamicTime), deviceAddr, dspAddrMsb, 1, channel, 1, channelType)
        {
            // These go through the setters, so a new instance is already marked Changed when it is
            // handed out.
            this.Attack = attack;
            this.Release = release;
        }

        public DynamicTime(DynamicTime dynamicTime)
            : base(typeof(SetDynamicTime), typeof(GetDynamicTime), dynamicTime.DeviceAddr, dynamicTime.DspAddrMsb, dynamicTime.DspAddrLsb, dynamicTime.Channel, dynamicTime.FunctionIndex, dynamicTime.ChannelType)
        {
            this.Attack = dynamicTime.Attack;
            this.Release = dynamicTime.Release;
        }

        private double attack;
        public double Attack
        {
            get { return attack; }
            set { lock (lockObject) { attack = value; this.Changed = true; } this.emitNewData(); }
        }

        private double release;
        public double Release
        {
            get { return release; }
            set { lock (lockObject) { release = value; this.Changed = true; } this.emitNewData(); }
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
        /// Any argument that is not a DynamicTime, including null, leaves the values as they are
        /// and raises no event. The trigger is not looked at.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            DynamicTime dynamicTime = data as DynamicTime;
            if (dynamicTime == null) return;

            lock (lockObject)
            {
                this.attack = dynamicTime.Attack;
                this.release = dynamicTime.Release;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return this.ChannelType.ToString() + " " + String.Format("dynamic time channel {0}", this.Channel);
        }
    }
}
