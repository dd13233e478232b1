/*
 * Holds a single device-wide sub level in dB, bounded to -80..+12, at the fixed DSP address
 * 0x01/0x02 with channel type Special and channel 0. It is written with SetXperienceSubLevel and
 * read with GetXperienceSubLevel, and it follows the same pattern as the other types: setter
 * writes mark Changed, and Load copies without marking.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    public class XperienceSubLevel : DataType
    {
        public const double MaxSubLevel = 12;
        public const double MinSubLevel = -80;

        public XperienceSubLevel(int deviceAddr, double subLevel)
            : base(typeof(SetXperienceSubLevel), typeof(GetXperienceSubLevel), deviceAddr, 0x01, 0x02, 0, 0, ChannelType.Special)
        {
            this.SubLevel = subLevel;
        }

        private double subLevel;
        public double SubLevel 
        { 
            get { return subLevel; } 
            // Out-of-range input is clamped: 15 stores 12 and -90 stores -80. Changed is set
            // inside the lock, and NewData is raised after the lock is released.
            set 
            {
                lock (lockObject)
                {
                    if (value > MaxSubLevel)
                    {
                        this.subLevel = MaxSubLevel;
                    }
                    else if (value < MinSubLevel) 
                    {
                        this.subLevel = MinSubLevel;
                    }
                    else
                    {
                        this.subLevel = value;
                    }
                    this.Changed = true;
                }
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

        /// <summary>
        /// Copies the value inside the lock without the setter, so the object is not marked
        /// Changed; NewData follows once.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            XperienceSubLevel xperienceSubLevel = data as XperienceSubLevel;
            if (xperienceSubLevel == null) return;

            lock (lockObject)
            {
                this.subLevel = xperienceSubLevel.SubLevel;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "sublevel";
        }
    }
}
