/*
 * Enum converter that turns enum values into localized display strings. When the target type is
 * string, it reads the StringIdAttribute on the matching enum field and looks it up through
 * Locale.Current, with a key prefixed by the enum type's LocalizationScopeAttribute when that
 * attribute exists. Other target types go to EnumConverter.
 */
using Dalledor.Localization;
using System;
using System.ComponentModel;
using System.Globalization;


namespace CarControl.DataStorage.UI.Converters
{
    public sealed class EnumDescriptionTypeConverter : EnumConverter
    {
        public EnumDescriptionTypeConverter(Type type) : base(type)
        {
        }
        
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value != null)
                {
                    // GetField finds a field only when ToString yields a single member name. A
                    // flags combination or an undefined number gives null, and the result is then
                    // an empty string.
                    var fi = value.GetType().GetField(value.ToString());
                    if (fi != null)
                    {
                        var attributes = (StringIdAttribute[])fi.GetCustomAttributes(typeof(StringIdAttribute), false);
                        if (attributes.Length > 0 && !string.IsNullOrEmpty(attributes[0].StringId))
                        {
                            var scopeAttributes = (LocalizationScopeAttribute[])value.GetType().GetCustomAttributes(typeof(LocalizationScopeAttribute), false);
                            if (scopeAttributes.Length > 0)
                            {
                                // For example, scope "Cars" and string id "Red" give the key
                                // "Cars.Red". The bare id is still passed as GetString's second
                                // argument.
                                var scope = scopeAttributes[0].LocalizationScope + "." + attributes[0].StringId;

                                return Locale.Current.GetString(scope, attributes[0].StringId);
                            }

                            return Locale.Current.GetString(attributes[0].StringId, attributes[0].StringId);
                        }

                        // When the member has no non-empty StringId, the plain member name is
                        // returned.
                        return value.ToString();
                    }
                }

                return string.Empty;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
