/*
 * Wraps enum values in EnumItem objects that carry a localized display name and a description, for
 * use in lists and in localized messages. GetItems reflects over every value of an enum type,
 * GetItem wraps a single value, and GetLocalizeString returns the wrapped item's text. ToEnum
 * unwraps a boxed EnumItem back to its value. The display name comes from a per-locale lookup
 * first and from DisplayNameAttribute second. The description comes from DescriptionAttribute and
 * falls back to the display name.
 */
namespace Recar2.ActivateTrial
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;

    using Dalledor;
    using Dalledor.Localization;
    using Dalledor.Verify;

    public static class Enums
    {
        [CLSCompliant(false)]
        public static T ToEnum<T>(this object item) where T : struct, IConvertible
        {
            // item must be an EnumItem of the same T, or the cast throws InvalidCastException.
            Argument.IsNotNull(item, "item");
            return ((EnumItem<T>)item).Value;
        }
        /// <summary> Gets items. </summary>
        /// <typeparam name="T">Specific enumeration type.</typeparam>
        [CLSCompliant(false)]
        public static EnumItem<T>[] GetItems<T>(ILocale locale = null) where T : struct, IConvertible
        {
            // The struct and IConvertible constraints also admit types such as int, so the enum
            // check has to happen at run time.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type.");
            }
            // GetEnumValues gives one entry per declared member, so two names with the same value
            // produce two items that compare equal.
            return typeof(T).GetEnumValues().Cast<T>().Select(val => new EnumItem<T>(val, locale)).ToArray();
        }

        [CLSCompliant(false)]
        public static EnumItem<T> GetItem<T>(this T value, ILocale locale = null) where T : struct, IConvertible
        {
            return new EnumItem<T>(value, locale);
        }

        /// <summary> Определяет строку в локализации.</summary>
        /// <typeparam name="T"> Тип перечислимого значения.</typeparam>
        /// <param name="value"> Значение.</param>
        /// <param name="locale"> Локализация.</param>
        /// <returns> Строка перечислителя на требуемом языке.</returns>
        [CLSCompliant(false)]
        public static string GetLocalizeString<T>(this T value, ILocale locale) where T : struct, IConvertible
        {
            // The resulting text falls back from display name to description to the invariant
            // value string, as ToString below shows.
            return value.GetItem(locale).ToString();
        }

        /// <summary> The get attribute.</summary>
        /// <param name="value"> The value.</param>
        /// <typeparam name="T"> Specific type.</typeparam>
        /// <typeparam name="TAttr"> Return attribute type.</typeparam>
        /// <returns> The System.String.</returns>
        [CLSCompliant(false)]
        private static TAttr GetAttribute<T, TAttr>(this T value) where T : struct, IConvertible where TAttr : Attribute
        {
            // Enum.GetName returns null for a value that has no named member, such as a
            // combination of flags, and GetField then throws ArgumentNullException.
            var name = Enum.GetName(typeof(T), value);
            return value.GetType().GetField(name).GetCustomAttribute<TAttr>();
        }

        public class EnumItem<T> : IEquatable<EnumItem<T>> where T : struct, IConvertible
        {
            public EnumItem(T value, ILocale locale)
            {
                this.Value = value;
                // A whitespace-only name counts as missing and triggers the attribute fallback.
                this.DisplayName = value.GetDisplayName().GetValueForLocale(locale);
                if (string.IsNullOrWhiteSpace(this.DisplayName))
                {
                    this.DisplayName = GetAttribute<T, DisplayNameAttribute>(this.Value)?.DisplayName;
                }
                this.Description = GetAttribute<T, DescriptionAttribute>(this.Value)?.Description;
                if (string.IsNullOrWhiteSpace(this.Description))
                {
                    this.Description = this.DisplayName;
                }
            }

            [CLSCompliant(false)]
            public T Value { get; }

            public string DisplayName { get; }

            public string Description { get; }

            /// <summary>
            /// Equality and hash use only Value, so items for the same value built with different
            /// locales are equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                EnumItem<T> item = obj as EnumItem<T>;
                return item != null && this.Equals(item);
            }

            /// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
            /// <returns>true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.</returns>
            public bool Equals(EnumItem<T> other)
            {
                // ReSharper disable PossibleNullReferenceException
                return other != null && this.Value.Equals(other.Value);
            }

            public override int GetHashCode()
            {
                return this.Value.GetHashCode();
            }

            /// <summary>
            /// For example, a value with no display name and no description returns its invariant
            /// string, such as its member name.
            /// </summary>
            public override string ToString()
            {
                if (string.IsNullOrWhiteSpace(this.DisplayName))
                {
                    return string.IsNullOrWhiteSpace(this.Description)
                        ? this.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)
                        : this.Description;
                }
                return this.DisplayName;
            }
        }
    }

}
