using System;
using System.ComponentModel;
using System.Globalization;

namespace DeviceConfig
{
    class BooleanPulseToneTypeConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                         Type destType)
        {
            // Displays the dialling mode: false as "Тональный" and true as "Импульсный".
            return (bool)value == false ? "Тональный" : "Импульсный";
        }
        
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Any string other than "Импульсный" converts to false.
            return (string)value == "Импульсный";
        }
    }
}
