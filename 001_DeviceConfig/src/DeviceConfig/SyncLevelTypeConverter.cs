using System.ComponentModel;

namespace DeviceConfig
{
    public class SyncLevelTypeConverter : StringConverter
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
        /// Entry i is sent as i + 1 in the low nibble of its packet byte.
        /// </summary>
        static public string[] _valueList = { "Низкий", "Высокий" };

        /// <summary>
        /// Returns the 1-based position of the string, or 0 for a value that is not in the list,
        /// so the result always fits in four bits.
        /// </summary>
        public static byte ToByte(string _data)
        {
            for (int i = 0; i < _valueList.Length; i++)
                if (_data == _valueList[i])
                    return (byte)++i;
            return 0;
        }
    }
}
