using Calderix.Communication.Types;


namespace Calderix.AmplifierSetup
{
    /// <summary>
    /// Represents an entry in the 'ListView' Control, handles 
    /// the representation of the data in the view.
    /// </summary>
    internal class AmpListEntry
    {
        // the amplifier preset
        private AmplifierPreset amp;
        // view type of this entry
        private AmpListType type;


        /// <summary>
        /// Amplifier entry for the 'ListView'. Set the specific
        /// representation type with type.
        /// </summary>
        /// <param name="amp">the amplifier preset to display</param>
        /// <param name="type">the data type</param>
        public AmpListEntry(AmplifierPreset amp, AmpListType type)
        {
            // Type only chooses which of the preset's values ToString shows. It does not change
            // the preset.
            this.type = type;
            this.amp = amp;
        }


        /// <summary>
        /// This constructor creates an options entry use this if you
        /// want to select multiple amp presets at once.
        /// </summary>
        /// <param name="amp">the reference amp preset</param>
        public AmpListEntry(AmplifierPreset amp)
        {
            // The preset is still kept, so DeviceAddr, PresetNr and AmpPreset keep working on an
            // options entry.
            this.type = AmpListType.Options;
            this.amp = amp;
        }

        /// <summary>
        /// Returns if this an options block
        /// </summary>
        /// <returns>true if it represents an options block</returns>
        public bool IsOption()
        {
            if (type == AmpListType.Options)
                return true;
            return false;
        }

        /// <summary>
        /// Returns the devices address of the amplifier preset
        /// </summary>
        public int DeviceAddr
        {
            get { return amp.DeviceAddr; }
        }

        /// <summary>
        /// Returns the preset number of the amplifier preset
        /// </summary>
        public int PresetNr
        {
            get { return amp.Nr; }
        }

        /// <summary>
        /// Returns the amplifier preset displayed in this block
        /// </summary>
        public AmplifierPreset AmpPreset
        {
            get { return amp; }
        }

        /// <summary>
        /// Generates the string representation for the display in the
        /// 'ListView' control of the amplifier preset and this represented
        /// block.
        /// </summary>
        /// <returns>the string representation which is to display in the
        /// list view</returns>
        public override string ToString()
        {
            // The list view shows this text. Options entries, and any type value not listed here,
            // show "Options" without reading amp.
            switch (type)
            {
                case AmpListType.Options:
                    return "Options";
                case AmpListType.Name:
                    return amp.Name;
                // The unit is appended to the bare number, so a peak power of 500 gives "500W".
                // When IsAmpDataValid is false, the cell shows "n/a" instead.
                case AmpListType.PwrPeak:
                    if (amp.IsAmpDataValid())
                        return amp.PwrPeak + "W";
                    else
                        return "n/a";
                // Gain follows the same rule as peak power: a gain of 26 gives "26dB", and invalid
                // data gives "n/a".
                case AmpListType.Gain:
                    if (amp.IsAmpDataValid())
                        return amp.Gain + "dB";
                    else
                        return "n/a";
                default:
                    return "Options";
            }
        }
    }
}
