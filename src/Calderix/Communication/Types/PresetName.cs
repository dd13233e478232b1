/*
 * Carries the name of one numbered preset. The constructor and the Name setter pass the text
 * through CutName and mark it changed. Load instead copies a reply's name straight into the field
 * and raises NewData without touching Changed. Nr reads back the function index that the
 * constructor filled with the preset number.
 */
using System;

using Calderix.Communication.Commands;

namespace Calderix.Communication.Types
{
    /// <summary>
    /// Name of one stored preset of a device. The preset number is the address LSB and the
    /// function index.
    /// </summary>
    public class PresetName : DataType
    {
        public const int MaxLength = 16;

        public PresetName(int deviceAddr, int nr, string name)
            : base(typeof(SetPresetName), typeof(GetPresetName), deviceAddr, 1, nr, 0, nr, ChannelType.None)
        {
            // Goes through the setter, so a new instance already counts as changed and its name is
            // already cut.
            this.Name = name;
        }

        public int Nr
        {
            get { return this.FunctionIndex; }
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
            PresetName presetName = data as PresetName;
            if (presetName == null) return;

            lock (lockObject)
            {
                // Written to the field, bypassing CutName and Changed; the source's name already
                // passed CutName or came from another Load.
                this.name = presetName.Name;
            }
            this.emitNewData();
        }

        public override string ToString()
        {
            return Name;
        }

        public override string GetDescription()
        {
            return String.Format("preset name {0}", this.Nr);
        }
    }
}
