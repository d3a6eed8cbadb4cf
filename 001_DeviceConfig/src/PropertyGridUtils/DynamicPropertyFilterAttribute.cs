/*
 * Attribute that records, for a property, the name of another property and a value string, exposed
 * read-only as PropertyName and ShowOn; USI pairs SensorNumber2Change with TDS or THS.
 */
using System;

namespace PropertyGridUtils
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    [Serializable]
    class DynamicPropertyFilterAttribute : Attribute
    {
        private readonly string _propertyName;

        public string PropertyName
        {
            get { return _propertyName; }
        }

        private readonly string _showOn;

        public string ShowOn
        {
            get { return _showOn; }
        }

        public DynamicPropertyFilterAttribute(string propName, string value)
        {
            _propertyName = propName;
            _showOn = value;
        }
    }
}
