/*
 * Carries the load impedance readings and alarm flags of a two-channel amplifier. The four values
 * are fixed by the constructor and replaced only by Load. Load copies all four from another
 * instance in one locked step, then raises NewData outside the lock.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// The load impedance (ohm) an amplifier with its own mains control measures on each of its
    /// two channels, with an alarm flag per channel. Read only; readback status is ignored.
    /// </summary>
    public class BitterAmpLoadImpedance : DataType
    {
        public BitterAmpLoadImpedance(int deviceAddr, int impedance1, bool alarm1, int impedance2, bool alarm2)
            : base(typeof(ReadBittnerAmpLoadImpedance), typeof(ReadBittnerAmpLoadImpedance), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.impedance1 = impedance1;
            this.alarm1 = alarm1;
            this.impedance2 = impedance2;
            this.alarm2 = alarm2;
        }

        private int impedance1;
        public int Impedance1
        {
            get { return impedance1; }
        }

        private bool alarm1;
        public bool Alarm1
        {
            get { return alarm1; }
        }

        private int impedance2;
        public int Impedance2
        {
            get { return impedance2; }
        }

        private bool alarm2;
        public bool Alarm2
        {
            get { return alarm2; }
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
            BitterAmpLoadImpedance impedance = data as BitterAmpLoadImpedance;
            // Null or another type is ignored, and no NewData is raised.
            if (impedance == null) return;

            // The values for both channels are taken from the same source instance, so each
            // impedance stays paired with its alarm flag.
            lock (lockObject)
            {
                this.impedance1 = impedance.Impedance1;
                this.alarm1 = impedance.Alarm1;
                this.impedance2 = impedance.Impedance2;
                this.alarm2 = impedance.Alarm2;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "amplifier load impedance";
        }
    }
}
