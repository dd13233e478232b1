using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Routes the master generator to one output channel. The channel is addressed by its raw number (address MSB).
    /// </summary>
    public class GeneratorSwitch : DataType
    {
        public GeneratorSwitch(int deviceAddr, int dspAddrMsb, int channel, ChannelType channelType)
            : base(typeof(SetGeneratorSwitch), typeof(GetGeneratorSwitch), deviceAddr, dspAddrMsb, 1, channel, 1, channelType)
        {
            this.On = false;
        }

        private bool on;
        public bool On
        {
            get { return on; }
            set { lock (lockObject) { on = value; this.Changed = true; } this.emitNewData(); }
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
        /// The loaded value is written to the field, so Changed stays as it was.
        /// </summary>
        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            GeneratorSwitch generatorSwitch = data as GeneratorSwitch;
            if (generatorSwitch == null) return;

            lock (lockObject)
            {
                this.on = generatorSwitch.On;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return On ? "On" : "Off";
        }

        public override string GetDescription()
        {
            return this.ChannelType.ToString() + " " + String.Format("generator switch channel {0}", this.Channel);
        }
    }
}
