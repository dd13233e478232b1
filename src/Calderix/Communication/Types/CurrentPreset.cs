using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// The preset the device runs. Setting Nr loads that preset (CommandId.LoadPreset, 0x05: MSB
    /// 1, LSB preset number) and raises StartDataTypesReadback, so the device's other values are
    /// read again. The address is 1/0 for every preset number.
    /// </summary>
    public class CurrentPreset : DataType
    {
        public CurrentPreset(int deviceAddr, int nr)
            : this(deviceAddr, nr, "")
        {
        }

        public CurrentPreset(int deviceAddr, int nr, string name)
            : base(typeof(SetCurrentPreset), typeof(GetCurrentPreset), deviceAddr, 1, 0, 0, 0, ChannelType.None)
        {
            this.nr = nr;
            this.name = name;
        }

        private string name;
        public string Name
        {
            get { return name; }
        }

        private int nr;
        public int Nr
        {
            get { return nr; }
            set
            {
                lock (lockObject)
                {
                    nr = value;
                    this.Changed = true;
                }
                this.emitNewData();
                if (this.StartDataTypesReadback != null)
                {
                    this.StartDataTypesReadback(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Raised when a preset is loaded through Nr, not when a number is loaded from the device
        /// or a file.
        /// </summary>
        public event EventHandler StartDataTypesReadback;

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
            CurrentPreset currentPreset = data as CurrentPreset;
            if (currentPreset == null) return;

            lock (lockObject)
            {
                this.nr = currentPreset.Nr;
            }
            this.emitNewData();
        }

        public override string GetDescription()
        {
            return "current preset";
        }
    }
}
