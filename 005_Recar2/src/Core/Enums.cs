/*
 * Wraps enum values in items that pair each value with a readable name and a description, for
 * building lists and text from an enum. The display name comes from the localization table for the
 * given locale, falling back to the member's DisplayNameAttribute. The description comes from the
 * DescriptionAttribute and falls back to the display name. Items compare and hash by value alone.
 * GetItems makes one item per declared value, and ToEnum unwraps an item back to its value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

using Dalledor;
using Dalledor.Localization;
using Dalledor.Verify;

namespace Recar2.Core
{
    public static class Enums
    {
        public class EnumItem<T> : IEquatable<EnumItem<T>> where T : struct, Enum, IConvertible
        {
            public T Value { get; }

            public string DisplayName { get; }

            public string Description { get; }

            public EnumItem(T value, ILocale locale)
            {
                Value = value;
                // The localized name is tried first; a null, empty or whitespace result makes the
                // attribute the fallback.
                DisplayName = EnumLocalization.GetDisplayName(value).GetValueForLocale(locale);
                if (string.IsNullOrWhiteSpace(DisplayName))
                {
                    // This stays null when the member has no DisplayNameAttribute.
                    DisplayName = GetAttribute<T, DisplayNameAttribute>(Value)?.DisplayName;
                }

                Description = GetAttribute<T, DescriptionAttribute>(Value)?.Description;
                if (string.IsNullOrWhiteSpace(Description))
                {
                    // Copying the display name here means the description is blank only when both
                    // the attribute and the display name are blank.
                    Description = DisplayName;
                }
            }

            #region Equality overrides

            public override bool Equals(object obj)
            {
                return obj is EnumItem<T> objItem && Equals(objItem);
            }

            public bool Equals(EnumItem<T> other)
            {
                // Only the value is compared, so two items for the same value built with different
                // locales are equal.
                if (other != null)
                    return Value.Equals(other.Value);

                return false;
            }

            public override int GetHashCode()
            {
                return Value.GetHashCode();
            }

            public override string ToString()
            {
                // The text falls back in order: display name, then description, then the value's
                // own name.
                if (string.IsNullOrWhiteSpace(DisplayName))
                {
                    return string.IsNullOrWhiteSpace(Description) ? Value.ToString() : Description;
                }

                return DisplayName;
            }
            #endregion
        }

        public static T ToEnum<T>(this object item) where T : struct, Enum, IConvertible
        {
            Argument.IsNotNull(item, nameof(item));
            // The object must be an EnumItem of the same T; anything else throws
            // InvalidCastException.
            return ((EnumItem<T>)item).Value;
        }

        public static EnumItem<T>[] GetItems<T>(ILocale locale = null) where T : struct, Enum, IConvertible
        {
            // The generic constraint already limits T to enums; this repeats the check at run
            // time.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type.");
            }

            return typeof(T).GetEnumValues().Cast<T>().Select(val => new EnumItem<T>(val, locale)).ToArray();
        }

        public static EnumItem<T> GetItem<T>(this T value, ILocale locale = null) where T : struct, Enum, IConvertible
        {
            return new EnumItem<T>(value, locale);
        }

        public static string GetLocalizeString<T>(this T value, ILocale locale) where T : struct, Enum, IConvertible
        {
            var model = new EnumItem<T>(value, locale);
            return model.ToString();
        }

        [CanBeNull]
        private static TAttr GetAttribute<T, TAttr>(this T value) 
            where T : struct, IConvertible 
            where TAttr : Attribute
        {
            // A value with no named member, such as a combination of flags, gives a null name, and
            // GetField then throws ArgumentNullException.
            string memberName = Enum.GetName(typeof(T), value);
            var attr = value.GetType().GetField(memberName).GetCustomAttribute<TAttr>();            
            return attr;
        }
    }
}
