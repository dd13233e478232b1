/*
 * Holds two switches of a device, the display light and the sign light, as one value at the fixed
 * address 1/1, sent with SetDisplayLight and read with GetDisplayLight. Each setter marks the
 * value Changed and raises NewData. Load copies both switches from another DisplayLight without
 * marking it.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// The display light of a device and its sign light (used to find a device).
    /// </summary>
    public class DisplayLight : DataType
    {
        /// <summary>
        /// Both assignments use the setters, so a new instance starts out marked Changed; NewData
        /// has no handlers yet at this point.
        /// </summary>
        public DisplayLight(int deviceAddr, bool on, bool sign)
            : base(typeof(SetDisplayLight), typeof(GetDisplayLight), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.On = on;
            this.Sign = sign;
        }

        private bool on;
        public bool On
        {
            get { return on; }
            set { lock (lockObject) { on = value; this.Changed = true; } this.emitNewData(); }
        }

        private bool sign;
        public bool Sign
        {
            get { return sign; }
            set { lock (lockObject) { sign = value; this.Changed = true; } this.emitNewData(); }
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
            DisplayLight displayLight = data as DisplayLight;
            if (displayLight == null) return;

            lock (lockObject)
            {
                this.on = displayLight.On;
                this.sign = displayLight.Sign;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "display light";
        }
    }
}
