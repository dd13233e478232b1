/*
 * Carries a device's running hours and minutes as read-only data. Both command slots use
 * ReadOperatingTime, so there is no setter and no write path. The short constructor stores -1 in
 * both parts as an unknown marker, which TimeValid rejects until Load copies real values from a
 * received OperatingTime. GetOperatingTimeString turns the pair into display text, or into "n/a"
 * when the pair is not valid.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    public class OperatingTime : DataType
    {
        public OperatingTime(int deviceAddr, int hours, int minutes)
            : base(typeof(ReadOperatingTime), typeof(ReadOperatingTime), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.hours = hours;
            this.minutes = minutes;
            this.ignoreReadBackStatus = true;
        }

        public OperatingTime(int deviceAddr)
            : base(typeof(ReadOperatingTime), typeof(ReadOperatingTime), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            // Storing -1 makes TimeValid false, so the display string reads "n/a" until data
            // arrives.
            this.hours = (int)-1;
            this.minutes = (int)-1;
            this.ignoreReadBackStatus = true;
        }

        private int hours;
        public int Hours
        {
            get { return this.hours; }
        }

        private int minutes;
        public int Minutes
        {
            get { return this.minutes; }
        }

        public bool TimeValid
        {
            get
            {
                // Hours must be zero or more and minutes must lie in 0..59: 5 and 60 fails, while
                // 5 and 30 passes.
                if (this.hours >= 0 && this.minutes >= 0 && this.minutes < 60)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public string GetOperatingTimeString()
        {
            if (this.TimeValid)
            {
                // Example: 1234 hours and 5 minutes give "1234 h 5 min"; minutes are not
                // zero-padded.
                return hours.ToString() + " h " + minutes.ToString() + " min";
            }
            else
            {
                return "n/a";
            }            
        }

        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            OperatingTime operatingTime = data as OperatingTime;
            if (operatingTime == null) return;

            // Copies both parts inside the lock and leaves Changed untouched; NewData fires after
            // the lock is released.
            lock (lockObject)
            {
                this.hours = operatingTime.hours;
                this.minutes = operatingTime.minutes;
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
    }
}
