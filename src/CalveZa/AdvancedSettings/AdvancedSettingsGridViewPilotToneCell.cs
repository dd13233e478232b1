using System.ComponentModel;
using System.Windows.Forms;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// The value is the row's AdvancedSettingsData; the cell shows whether a pilot tone fault gives an error
    /// ("-" when the device lacks the setting).
    /// </summary>
    class AdvancedSettingsGridViewPilotToneCell : DataGridViewTextBoxCell
    {
        protected override object GetFormattedValue(object value, int rowIndex,
            ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter,
            TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            AdvancedSettingsData d = value as AdvancedSettingsData;
            if (d != null)
            {
                return d.GetErrorOnPilotToneFaultString();
            }
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter,
                formattedValueTypeConverter, context);
        }
    }
}
