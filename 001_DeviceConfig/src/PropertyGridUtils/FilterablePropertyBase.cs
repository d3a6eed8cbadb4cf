/*
 * Lets a property grid hide and show properties at run time. The object answers as its own type
 * descriptor and passes every query to TypeDescriptor's default lookup. The one exception is the
 * property list, which it filters against the current values of other properties. The filter reads
 * those values on each call, so the shown set follows whatever was last set.
 */
using System;
using System.ComponentModel;

namespace PropertyGridUtils
{
    /// <summary>
    /// Offers a property marked DynamicPropertyFilter(name, showOn) only while property name holds
    /// showOn. The grid that shows it refreshes after a change to see the new set.
    /// </summary>
    [Serializable]
    public class FilterablePropertyBase : ICustomTypeDescriptor
    {
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Passing true asks for the default descriptors and bypasses this class's own
            // GetProperties, which would otherwise call itself without end.
            PropertyDescriptorCollection all = TypeDescriptor.GetProperties(this, attributes, true);
            var shown = new PropertyDescriptorCollection(null);
            foreach (PropertyDescriptor pd in all)
            {
                var filter = (DynamicPropertyFilterAttribute)pd.Attributes[typeof(DynamicPropertyFilterAttribute)];
                if (filter != null)
                {
                    // The controlling property is looked up in the unfiltered set, so it still
                    // steers other properties even when it is hidden itself.
                    PropertyDescriptor source = all[filter.PropertyName];
                    object value = source == null ? null : source.GetValue(this);
                    // A missing source, a null value or a string mismatch hides the property. The
                    // comparison goes through ToString and is case-sensitive, so a bool source
                    // must match "True" or "False".
                    if (value == null || value.ToString() != filter.ShowOn) continue;
                }
                shown.Add(pd);
            }
            return shown;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Returning this makes the grid read and write every property on this object.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }
}
