/*
 * Supplies display names for enum values, building one descriptor per enum type on first use and
 * caching it for later calls. The descriptor reads the type's fields once. It maps each value
 * either to a LocalizedString under the type's localization scope or to a ConstantString taken
 * from DisplayName or the value's name. The generic and the object-based entry points share one
 * cache keyed by enum type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace Dalledor.Localization
{
    public static class EnumLocalization
    {
        #region Descriptor storage

        private sealed class EnumTypeDescriptor<T> : IEnumTypeDescriptor where T : struct, Enum
        {
            /// <summary>
            /// Written only in the constructor and only read afterwards; enum aliases that share a
            /// value overwrite each other, so the field enumerated last wins.
            /// </summary>
            private readonly Dictionary<T, IStringSource> _displayNames = new Dictionary<T, IStringSource>();

            public EnumTypeDescriptor()
            {
                var enumType = typeof(T);
                LocalizationScope scope = null;

                //
                // Localization scope is a common prefix for all string ids defined in the type.
                // Scoped localization is optional. If neither scope nor string id are defined,
                // DisplayName attribute value is used alternatively.
                //

                var localizationScope = enumType.GetCustomAttribute<LocalizationScopeAttribute>();
                if (localizationScope != null)
                {
                    scope = new LocalizationScope(localizationScope.LocalizationScope);
                }

                // The public static fields of an enum are exactly its named members.
                foreach (var field in enumType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
                {
                    var value = (T)field.GetValue(null);

                    if (scope != null)
                    {
                        // Locale-based display name.
                        var stringIdAttribute = field.GetCustomAttribute<StringIdAttribute>();
                        // Without a StringId the field name is the id, so member Red in a scoped
                        // type is combined with the scope as "Red".
                        string stringId = stringIdAttribute != null ? stringIdAttribute.StringId : field.Name;
                        _displayNames[value] = new LocalizedString(scope + stringId);
                    }
                    else
                    {
                        // Fallback to [DisplayName("...")].
                        var displayNameAttribute = field.GetCustomAttribute<System.ComponentModel.DisplayNameAttribute>();
                        // Without DisplayName the text is the value's ToString, i.e. the member
                        // name.
                        _displayNames[value] = new ConstantString(
                            displayNameAttribute != null ? displayNameAttribute.DisplayName : value.ToString());
                    }
                }
            }
            public IStringSource GetDisplayName(T value)
            {
                _displayNames.TryGetValue(value, out var displayName);
                // Values with no named member, such as a cast of an undefined number, return null.
                return displayName;
            }

            IStringSource IEnumTypeDescriptor.GetDisplayName(object value)
            {
                _displayNames.TryGetValue((T)value, out var displayName);
                return displayName;
            }
        }

        interface IEnumTypeDescriptor
        {
            IStringSource GetDisplayName(object value);
        }

        /// <summary>
        /// GetOrAdd may run a factory more than once under contention, but only one descriptor is
        /// stored and returned for a type.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, IEnumTypeDescriptor> _descriptors
            = new ConcurrentDictionary<Type, IEnumTypeDescriptor>();

        #endregion

        #region Public API

        public static IStringSource GetDisplayName<T>(T value) where T : struct, Enum
        {
            var descriptor = (EnumTypeDescriptor<T>)_descriptors.GetOrAdd(
                typeof(T),
                _ => new EnumTypeDescriptor<T>());

            return descriptor.GetDisplayName(value);
        }
        public static IStringSource GetDisplayName(this object value)
        {
            Verify.Argument.IsNotNull(value, nameof(value));
            var valueType = value.GetType();
            Verify.Argument.IsTrue(valueType.IsEnum, nameof(value), "Must be enum value.");

            // Builds the closed generic descriptor by reflection because the enum type is only
            // known at run time; the cached entry is the same type that the generic overload casts
            // to.
            var descriptor = (IEnumTypeDescriptor)_descriptors.GetOrAdd(
                valueType,
                type => (IEnumTypeDescriptor)Activator.CreateInstance(typeof(EnumTypeDescriptor<>).MakeGenericType(valueType)));

            return descriptor.GetDisplayName(value);
        }

        #endregion
    }
}
