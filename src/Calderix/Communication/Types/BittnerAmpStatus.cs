/*
 * Holds the mains state and eight alarm flags of an amplifier, and folds them into one status
 * code. The constructor packs the eight alarm parameters into an array in order, so alarm1 is
 * index 0. Load replaces the mains flag and the array from another instance, and GetStatusId reads
 * both to rank the state.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Status of an amplifier with its own mains control: whether its mains (AC) are on, and eight
    /// alarm flags. Read only; readback status is ignored.
    /// </summary>
    public class BittnerAmpStatus : DataType
    {
        public BittnerAmpStatus(int deviceAddr, bool ampAcStatus, bool alarm1, bool alarm2, bool alarm3, bool alarm4, bool alarm5, bool alarm6, bool alarm7, bool alarm8)
            : base(typeof(ReadBittnerAmpStatus), typeof(ReadBittnerAmpStatus), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.ignoreReadBackStatus = true;
            this.ampAcStatus = ampAcStatus;
            this.alarms = new bool[] { alarm1, alarm2, alarm3, alarm4, alarm5, alarm6, alarm7, alarm8 };
        }

        private bool ampAcStatus;
        public bool AmpAcStatus
        {
            get { return ampAcStatus; }
        }

        private bool[] alarms;
        public bool[] AlarmArray
        {
            get { return alarms; }
        }

        /// <summary>
        /// 2 while any alarm is set, 1 while the mains are off, else 0.
        /// </summary>
        public int GetStatusId()
        {
            // Alarms outrank the mains state: with the mains off and alarm 3 set, the loop returns
            // 2 before the mains check is reached.
            foreach (bool alarm in alarms)
            {
                if (alarm)
                {
                    return 2;
                }
            }
            if (!ampAcStatus)
            {
                return 1;
            }
            return 0;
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
            BittnerAmpStatus status = data as BittnerAmpStatus;
            // Null or another type is ignored, and no NewData is raised.
            if (status == null) return;

            lock (lockObject)
            {
                this.ampAcStatus = status.AmpAcStatus;
                // The source array is cloned, so later changes to one instance's alarm array do
                // not show up in the other.
                this.alarms = (bool[])status.AlarmArray.Clone();
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "amplifier status";
        }
    }
}
