using System;
using System.ComponentModel;
using System.Globalization;

namespace DeviceConfig
{
    class BooleanPulseTypeConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                         Type destType)
        {
            // Displays the pulse polarity: false as "Положительный" and true as "Отрицательный".
            return (bool)value == false ? "Положительный" : "Отрицательный";
        }
        
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Any string other than "Отрицательный" converts to false.
            return (string)value == "Отрицательный";
        }
    }
}
