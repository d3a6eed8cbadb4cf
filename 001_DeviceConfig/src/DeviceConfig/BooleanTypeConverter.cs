/*
 * Shows a bool in a property grid as one of two fixed words, and reads text back as true only when
 * it equals the word used for true; any other text gives false.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DeviceConfig
{
    class BooleanTypeConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                         Type destType)
        {
            return (bool)value == false ? "Нет" : "Есть";
        }
        
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return (string)value == "Есть";
        }
    }
}
