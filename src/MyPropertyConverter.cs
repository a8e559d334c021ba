/*
 * The property grid's converter for C_AwxProduct3Common_Property: lists the settings with display
 * names and categories from the property object's rm resources (key = property name or category
 * name; the name itself where no key exists). Browsability and value editing stay those of the
 * properties themselves.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace renvofen.micaps3
{
    /// <summary>
    /// Wraps every property of the grid's object so that only its display name and category change;
    /// all other conversions come unchanged from ExpandableObjectConverter.
    /// </summary>
    public class MyPropertyConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The value must be a C_ChartBase_Property or derived from it, otherwise the cast
            // throws; rm may be null, and then every name is shown as it stands.
            ResourceManager rm = ((C_ChartBase_Property)value).rm;
            // Passing the grid's attribute filter keeps properties the grid would hide out of the
            // list.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
            // One wrapper per descriptor, in the same order, so the count and order the grid sees
            // are unchanged.
            PropertyDescriptor[] shown = new PropertyDescriptor[properties.Count];
            for (int i = 0; i < properties.Count; i++)
                shown[i] = new ResourcePropertyDescriptor(properties[i], rm);
            return new PropertyDescriptorCollection(shown);
        }

        private class ResourcePropertyDescriptor : PropertyDescriptor
        {
            private PropertyDescriptor _property;
            private ResourceManager _rm;

            /// <summary>
            /// The base constructor takes the wrapped descriptor's name and attributes, so
            /// description, converter and editor stay those of the property.
            /// </summary>
            public ResourcePropertyDescriptor(PropertyDescriptor property, ResourceManager rm)
                : base(property)
            {
                _property = property;
                _rm = rm;
            }

            private string Text(string key)
            {
                // GetString gives null for a key the resources lack, and the key itself is then
                // shown, e.g. a property named Alpha with no Alpha entry is listed as Alpha.
                string text = _rm == null || key == null ? null : _rm.GetString(key);
                return text ?? key;
            }

            public override string DisplayName
            {
                get { return Text(_property.Name); }
            }

            public override string Category
            {
                // A property with no category attribute reports the default category name, which
                // is looked up like any other key.
                get { return Text(_property.Category); }
            }

            public override Type ComponentType
            {
                get { return _property.ComponentType; }
            }

            public override bool IsReadOnly
            {
                get { return _property.IsReadOnly; }
            }

            public override Type PropertyType
            {
                get { return _property.PropertyType; }
            }

            /// <summary>
            /// Reads, writes, resets and serialization all go to the wrapped descriptor, so values
            /// behave as without this converter.
            /// </summary>
            public override bool CanResetValue(object component)
            {
                return _property.CanResetValue(component);
            }

            public override object GetValue(object component)
            {
                return _property.GetValue(component);
            }

            public override void ResetValue(object component)
            {
                _property.ResetValue(component);
            }

            public override void SetValue(object component, object value)
            {
                _property.SetValue(component, value);
            }

            public override bool ShouldSerializeValue(object component)
            {
                return _property.ShouldSerializeValue(component);
            }
        }
    }
}
