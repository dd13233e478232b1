/*
 * Holds the integer reading of a line focus device's position sensor. The constructor sets the
 * value, and afterwards only Load changes it, copying it from a reply and raising NewData.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Value of the position (tilt) sensor of a line focus device. Read only.
    /// </summary>
    public class PositionSensor : DataType
    {
        /// <summary>
        /// Both command slots name ReadPositionSensor, so there is no set command.
        /// </summary>
        public PositionSensor(int deviceAddr, int value)
            : base(typeof(ReadPositionSensor), typeof(ReadPositionSensor), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.sensorValue = value;
        }

        private int sensorValue;
        public int Value
        {
            get { return sensorValue; }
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
            PositionSensor sensor = data as PositionSensor;
            if (sensor == null) return;

            lock (lockObject)
            {
                this.sensorValue = sensor.Value;
            }
            // Raised after the lock is released, so handlers run without holding lockObject.
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "position sensor";
        }
    }
}
