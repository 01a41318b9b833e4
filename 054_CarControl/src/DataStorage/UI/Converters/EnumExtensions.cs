/*
 * Extension that gives an enum value the same localized text that EnumDescriptionTypeConverter
 * produces for string conversion. It reads the member's StringIdAttribute, builds a key scoped by
 * the type's LocalizationScopeAttribute if there is one, and otherwise falls back to the member
 * name. For a null value or a value with no matching field, it returns an empty string.
 */
using Dalledor.Localization;
using System;


namespace CarControl.DataStorage.UI.Converters
{
    public static class EnumExtensions
    {
        public static string ConvertToAttributeDescription(this Enum value)
        {
            if (value != null)
            {
                // Works only for defined single members. Combined flags or undefined numbers find
                // no field and return an empty string.
                var fi = value.GetType().GetField(value.ToString());
                if (fi != null)
                {
                    var attributes = (StringIdAttribute[])fi.GetCustomAttributes(typeof(StringIdAttribute), false);
                    if (attributes.Length > 0 && !string.IsNullOrEmpty(attributes[0].StringId))
                    {
                        var scopeAttributes = (LocalizationScopeAttribute[])value.GetType().GetCustomAttributes(typeof(LocalizationScopeAttribute), false);
                        if (scopeAttributes.Length > 0)
                        {
                            var scope = scopeAttributes[0].LocalizationScope + "." + attributes[0].StringId;

                            return Locale.Current.GetString(scope, attributes[0].StringId);
                        }

                        return Locale.Current.GetString(attributes[0].StringId, attributes[0].StringId);
                    }

                    return value.ToString();
                }
            }

            return string.Empty;
        }
    }
}
