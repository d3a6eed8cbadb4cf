/*
 * Makes the grid cell a drop-down of the two Water strings and turns the chosen one into its
 * packet byte.
 */
using System.ComponentModel;

namespace DeviceConfig
{
    public class WaterTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Exclusive values make the cell accept only the listed strings.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(_valueList);
        }

        /// <summary>
        /// Entry i is sent as i + 1. The device setting defaults to entry 1.
        /// </summary>
        static public string[] _valueList = { "Низкая", "Высокая" };

        /// <summary>
        /// "Низкая" gives 1 and "Высокая" gives 2, because the pre-increment turns the 0-based
        /// match index into the sent value.
        /// </summary>
        public static byte ToByte(string _data)
        {
            for (int i = 0; i < _valueList.Length; i++)
                if (_data == _valueList[i])
                    return (byte)++i;
            // Null or any text outside the list gets 0xFF.
            return 0xFF;
        }
    }
}
