using System.ComponentModel;

namespace DeviceConfig
{
    public class TrainModeTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(_valueList);
        }

        /// <summary>
        /// Entry 0 switches the loop off; while loop 1 is off, loop 2 stays off too.
        /// </summary>
        static public string[] _valueList = { "Выключен", "Включен" };

        /// <summary>
        /// Returns the 0-based position of the string, or 0 (off) for a value that is not in the
        /// list, so the result fits in a two-bit field.
        /// </summary>
        public static byte ToByte(string _data)
        {
            for (int i = 0; i < _valueList.Length; i++)
                if (_data == _valueList[i])
                    return (byte)i;
            return 0;
        }
    }
}
