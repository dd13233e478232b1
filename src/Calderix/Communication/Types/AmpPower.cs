/*
 * Holds one amplifier power reading for an output channel and passes later readings on to
 * subscribers. Values arrive through the constructor or Load. Load copies the power and the valid
 * flag from another AmpPower under lockObject, then raises NewData outside the lock, so handlers
 * run unlocked.
 */
using System;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Measured peak power (W) of the amplifier on a channel (reply of GetAmpPower). Only a reply,
    /// never sent.
    /// </summary>
    public class AmpPower : DataType
    {
        public AmpPower(int deviceAddr, int channel, int power, bool valid)
            : base(null, null, deviceAddr, channel, 1, channel, 1, ChannelType.Output)
        {
            this.ignoreReadBackStatus = true;
            this.power = power;
            this.valid = valid;
        }

        private int power;
        public int Power
        {
            get { return power; }
        }

        private bool valid;
        public bool IsAmpDataValid()
        {
            return valid;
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
            AmpPower ampPower = data as AmpPower;
            // Null, or data of any other type, is ignored and no NewData is raised.
            if (ampPower == null) return;

            lock (lockObject)
            {
                this.power = ampPower.Power;
                this.valid = ampPower.IsAmpDataValid();
            }
            this.emitNewData();
        }
    }
}
