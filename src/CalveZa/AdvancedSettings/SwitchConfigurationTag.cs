/*
 * Describes what one numbered switch is set to do: nothing, standby or loading a preset. It
 * carries an integer value whose meaning depends on that type, and derives a numeric command code
 * and a display label from the type and value.
 */
using System;

namespace CalveZa.AdvancedSettings
{
    public class SwitchConfigurationTag
    {
        public enum SwitchConfigurationTagType
        {
            Disabled = 0,
            Standby = 1,
            Preset = 2
        }

        SwitchConfigurationTagType type;
        int value;
        int switchNumber;

        public SwitchConfigurationTag(SwitchConfigurationTagType type, int value, int switchNumber)
        {
            this.type = type;
            this.value = value;
            this.switchNumber = switchNumber;
        }

        public int Value
        {
            get { return value; }
        }

        public int SwitchNumber
        {
            get { return switchNumber; }
        }

        public SwitchConfigurationTagType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Preset maps to command 5 and Standby to 12; Disabled and any unlisted enum value map to
        /// 0.
        /// </summary>
        public int Command
        {
            get
            {
                switch (type)
                {
                    case SwitchConfigurationTagType.Preset:
                        return 5;
                    case SwitchConfigurationTagType.Standby:
                        return 12;
                    case SwitchConfigurationTagType.Disabled:
                        return 0;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// For Preset the value is shown as the preset number. For Standby, 0 means the amplifier
        /// stays on and any other value means standby.
        /// </summary>
        public override string ToString()
        {
            switch (type)
            {
                case SwitchConfigurationTagType.Preset:
                    return string.Format("Load Preset {0}", value);
                case SwitchConfigurationTagType.Standby:
                    return value == 0 ? "No standby (Amp ON)" : "Standby (Amp OFF)";
                case SwitchConfigurationTagType.Disabled:
                    return "Disabled";
                default:
                    return "";
            }
        }
    }
}
