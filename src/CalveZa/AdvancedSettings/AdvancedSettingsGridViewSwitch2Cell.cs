using System.ComponentModel;
using System.Windows.Forms;

namespace CalveZa.AdvancedSettings
{
    /// <summary>
    /// The value is the row's AdvancedSettingsData; the cell shows what input contact 2 does
    /// ("-" when the device lacks the setting).
    /// </summary>
    class AdvancedSettingsGridViewSwitch2Cell : DataGridViewTextBoxCell
    {
        protected override object GetFormattedValue(object value, int rowIndex,
            ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter,
            TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            AdvancedSettingsData d = value as AdvancedSettingsData;
            if (d != null)
            {
                return d.GetSwitch2String();
            }
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter,
                formattedValueTypeConverter, context);
        }
    }
}
