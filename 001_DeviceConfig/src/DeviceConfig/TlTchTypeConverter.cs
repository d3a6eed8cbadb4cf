using System.ComponentModel;

namespace DeviceConfig
{
    public class TlTchTypeConverter : StringConverter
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
        /// Entry 1 is the dial-up mode and the default: only in it are the dial-up settings kept
        /// and sent.
        /// </summary>
        static public string[] _valueList = { "ТЧ", "ТЛ" };

        /// <summary>
        /// Returns 0 for the dial-up mode and 0xFF for any other value, null included.
        /// </summary>
        public static byte ToByte(string _data)
        {
            return _data == _valueList[1] ? (byte)0 : (byte)0xFF;
        }
    }
}
