using System.ComponentModel;

namespace DeviceConfig
{
    public class SensorNumber2ChangeTypeConverter : StringConverter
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
        /// The words DynamicPropertyFilter names: TDS has two temperature sensors, THS one
        /// temperature and one humidity sensor.
        /// </summary>
        static public string[] _valueList = { "TDS", "THS" };
    }
}
