using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Number and name of the preset the device runs. Before a preset is saved, the new name and
    /// number are sent with this (CalderixDevice.SavePreset).
    /// </summary>
    public class CurrentPresetName : DataType
    {
        public const int MaxLength = 16;

        public CurrentPresetName(int deviceAddr, int nr, string name)
            : base(typeof(SetCurrentPresetName), typeof(GetCurrentPresetName), deviceAddr, 1, 1, 0, 0, ChannelType.None)
        {
            this.Nr = nr;
            this.Name = name;
        }

        private int nr;
        public int Nr
        {
            get { return nr; }
            set { lock (lockObject) { nr = value; this.Changed = true; } this.emitNewData(); }
        }

        private string name;
        public string Name
        {
            get { return name; }
            // Longer names are cut to 16 characters and trailing whitespace is removed.
            set
            {
                lock (lockObject)
                {
                    name = CutName(value, MaxLength);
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

        public override void Load(DataType data, DataTypeNewDataEventTrigger trigger)
        {
            CurrentPresetName currentPresetName = data as CurrentPresetName;
            if (currentPresetName == null) return;

            lock (lockObject)
            {
                this.nr = currentPresetName.Nr;
                this.name = currentPresetName.Name;
            }
            this.emitNewData();
        }

        /// <summary>
        /// "007 Stage", or only the number while the name is empty.
        /// </summary>
        public override string ToString()
        {
            if (Name == "")
            {
                return Nr.ToString("000");
            }
            return Nr.ToString("000") + " " + Name;
        }

        public override string GetDescription()
        {
            return "current preset name";
        }
    }
}
