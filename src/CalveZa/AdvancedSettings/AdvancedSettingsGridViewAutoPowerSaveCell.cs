using System.ComponentModel;
using System.Windows.Forms;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// The value is the row's AdvancedSettingsData; the cell shows the auto power save time
    /// ("-" when the device lacks the setting).
    /// </summary>
    class AdvancedSettingsGridViewAutoPowerSaveCell : DataGridViewTextBoxCell
    {
        protected override object GetFormattedValue(object value, int rowIndex,
            ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter,
            TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            AdvancedSettingsData d = value as AdvancedSettingsData;
            if (d != null)
            {
                return d.GetAutoPowerSaveString();
            }
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter,
                formattedValueTypeConverter, context);
        }
    }
}
