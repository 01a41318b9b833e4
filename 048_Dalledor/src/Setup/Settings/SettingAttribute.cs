/*
 * Turns public properties and fields marked with SettingAttribute into ISetting objects, and can
 * reset those members to the defaults declared on the attribute. GetSettings walks a type by
 * reflection and, for each marked member, asks that member's attribute to build a setting.
 * CreateSetting wraps the member in a value storage and picks a setting class and metadata from
 * the member's type. It fills in display name, description, category and range from the attribute,
 * converting loosely typed attribute values with Unbox. Categories are cached in one static
 * dictionary shared by every attribute instance, so equal names give the same SettingCategory
 * object. Each failing member is logged and skipped, so one bad member does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Localization;
using Dalledor.Setup.Controls;
using Dalledor.Verify;

namespace Dalledor.Setup.Settings
{
    /// <summary>
    /// Describes a configurable property in a way that its use can be automated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SettingAttribute : Attribute
    {
        /// <summary>
        /// Log object.
        /// </summary>
        protected static readonly ILog Log = LogManager.GetLog(typeof(SettingAttribute));
        /// <summary>
        /// Static category cache shared by all SettingAttribute instances. Plain names are stored
        /// under themselves and string IDs under a bracketed key, so both kinds can live in one
        /// dictionary without clashing.
        /// </summary>
        private static readonly Dictionary<string, SettingCategory> _categories = new Dictionary<string, SettingCategory>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingAttribute"/> class.
        /// </summary>
        public SettingAttribute()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingAttribute"/> class.
        /// </summary>
        /// <param name="displayName">The name associated with the setting.</param>
        public SettingAttribute(string displayName)
        {
            // Only the display name is set here; Default stays null, which later means the type's
            // built-in default, such as 0, false or an empty string.
            DisplayName = displayName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingAttribute"/> class.
        /// </summary>
        /// <param name="displayName">The name associated with the setting.</param>
        /// <param name="defaultValue">The default value for a property or field.</param>
        public SettingAttribute(string displayName, object defaultValue)
        {
            DisplayName = displayName;
            // Default is an untyped object, so a literal such as 5 arrives as a boxed Int32
            // whatever the member's type. It is converted to the member's type only later, in
            // CreateSetting or ResetObject.
            Default = defaultValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingAttribute"/> class.
        /// </summary>
        /// <param name="displayName">The name associated with the setting.</param>
        /// <param name="defaultValue">The default value for a property or field.</param>
        /// <param name="minValue">The lower value of the range to be used for a valid setting value.</param>
        /// <param name="maxValue">The upper bound of the range to be used for a valid setting value.</param>
        public SettingAttribute(string displayName, object defaultValue, object minValue, object maxValue)
        {
            // Minimum and Maximum are kept as objects and converted per type in CreateSetting via
            // Unbox. A bound that is null or cannot be converted falls back to the type's full
            // range, for example Int32.MinValue..Int32.MaxValue.
            DisplayName = displayName;
            Default = defaultValue;
            Minimum = minValue;
            Maximum = maxValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingAttribute"/> class.
        /// </summary>
        /// <param name="displayName">The name associated with the setting.</param>
        /// <param name="defaultValue">The default value for a property or field.</param>
        /// <param name="minValue">The lower value of the range to be used for a valid setting value.</param>
        /// <param name="maxValue">The upper bound of the range to be used for a valid setting value.</param>
        /// <param name="description">Detailed description.</param>
        public SettingAttribute(string displayName, object defaultValue, object minValue, object maxValue, string description)
        {
            DisplayName = displayName;
            Default = defaultValue;
            Minimum = minValue;
            Maximum = maxValue;
            // Description is only a fallback: a non-empty DescriptionStringId is preferred by
            // GetDescriptionSource.
            Description = description;
        }

        /// <summary>
        /// Gets category for a given name.
        /// </summary>
        /// <param name="name">Category name.</param>
        /// <returns>Category.</returns>
        protected static SettingCategory GetCategory(string name)
        {
            // A missing category name maps to the shared SettingCategory.Default and is never
            // stored in the cache.
            if (string.IsNullOrEmpty(name))
            {
                return SettingCategory.Default;
            }

            // The first request for a name creates the category and caches it, and later requests
            // get that same instance. For example, GetCategory("Network") twice returns one object
            // whose name and display text are both "Network".
            if (!_categories.TryGetValue(name, out SettingCategory category))
            {
                category = new SettingCategory(name, name);
                _categories.Add(name, category);
            }

            return category;
        }

        /// <summary>
        /// Gets category for a given string ID.
        /// </summary>
        /// <param name="stringId">Category string ID.</param>
        /// <returns>Category.</returns>
        protected static SettingCategory GetCategoryFromStringId(string stringId)
        {
            // As in GetCategory, an empty ID gives SettingCategory.Default without touching the
            // cache.
            if (string.IsNullOrEmpty(stringId))
            {
                return SettingCategory.Default;
            }

            // Bracketing the ID keeps the cache key apart from plain names. A string ID "Net" is
            // stored under "[Net]", so it does not collide with a plain category named "Net".
            string name = "[" + stringId + "]";

            if (!_categories.TryGetValue(name, out SettingCategory category))
            {
                // The category is built with the raw ID (not the bracketed key) and a localized
                // display string looked up by that ID.
                category = new SettingCategory(stringId, new LocalizedString(stringId, null));
                _categories.Add(name, category);
            }

            return category;
        }

        /// <summary>
        /// Gets or sets the name associated with the setting.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the localization string ID associated with the setting.
        /// </summary>
        public string DisplayNameStringId { get; set; }

        /// <summary>
        /// Gets or sets the order ID.
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// Gets or sets the category name.
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// Gets or sets the category name string ID.
        /// </summary>
        public string CategoryNameStringId { get; set; }

        /// <summary>
        /// Gets setting category.
        /// </summary>
        public SettingCategory Category
        {
            get
            {
                // A string ID takes priority over a plain name. Each get goes through the static
                // cache, so repeated reads return the same category instance rather than a new
                // one.
                if (!string.IsNullOrEmpty(CategoryNameStringId))
                {
                    return GetCategoryFromStringId(CategoryNameStringId);
                }

                // Reached when there is no string ID. An empty CategoryName here yields
                // SettingCategory.Default.
                return GetCategory(CategoryName);
            }
        }

        /// <summary>
        /// Gets or sets the default value for a property or field.
        /// </summary>
        public object Default { get; set; }

        /// <summary>
        /// Gets or sets the maximum value for a property or field.
        /// </summary>
        public object Maximum { get; set; }

        /// <summary>
        /// Gets or sets the minimum value for a property or field.
        /// </summary>
        public object Minimum { get; set; }

        /// <summary>
        /// Gets or sets step value (for numeric or date/time types).
        /// </summary>
        public object Step { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether the setting is for advanced users.
        /// </summary>
        public bool Advanced { get; set; } = false;

        /// <summary>
        /// Gets or sets the format string (standard or custom) to use when the setting value is converted into a string.
        /// </summary>
        public string FormatString { get; set; } = "{0}";

        /// <summary>
        /// Gets or sets a description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a description string ID.
        /// </summary>
        public string DescriptionStringId { get; set; }

        /// <summary>
        /// Unboxes setting value.
        /// </summary>
        /// <typeparam name="T">Setting type.</typeparam>
        /// <param name="value">Setting value.</param>
        /// <param name="def">Default value, if necessary.</param>
        /// <returns>Setting value.</returns>
        protected static T Unbox<T>(object value, T def)
        {
            // A value already of type T, or a boxed T for value types, is returned as is. A null
            // never matches this test, even for reference types, so null falls to the next check.
            if (value is T)
            {
                return (T)value;
            }

            // A null setting value, meaning the attribute did not give one, takes the caller's
            // fallback.
            if (value == null)
            {
                return def;
            }

            // Other types are converted with Convert.ChangeType, which uses the current culture
            // for strings. For example, Unbox<long>(5, 0L) gives 5L, because the boxed Int32 from
            // an attribute literal is not a long.
            try
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception)
            {
                // Any conversion failure yields the fallback rather than an exception. For
                // example, Unbox<byte>(300, 0) overflows and returns 0, and a value that is not
                // IConvertible and not already T also returns def.
                return def;
            }
        }

        /// <summary>
        /// Picks the display name in order: localized DisplayNameStringId, then DisplayName, then
        /// the member name. A bare [Setting] on a property named Timeout therefore shows "Timeout",
        /// so this never returns null.
        /// </summary>
        private IStringSource GetDisplayNameSource(string settingName)
        {
            if (string.IsNullOrEmpty(DisplayNameStringId))
            {
                if (!string.IsNullOrEmpty(DisplayName))
                {
                    return new ConstantString(DisplayName);
                }
                else
                {
                    return new ConstantString(settingName);
                }
            }

            return new LocalizedString(DisplayNameStringId, null);
        }

        /// <summary>
        /// Unlike the display name, the description has no member-name fallback. With neither a
        /// string ID nor text, it returns null and the setting has no description source.
        /// </summary>
        private IStringSource GetDescriptionSource()
        {
            if (!string.IsNullOrEmpty(DescriptionStringId))
            {
                return new LocalizedString(DescriptionStringId, null);
            }

            if (string.IsNullOrEmpty(Description))
            {
                return null;
            }

            return new ConstantString(Description);
        }

        /// <summary>
        /// Creates a setting.
        /// </summary>
        /// <returns>A setting.</returns>
        protected virtual ISetting CreateSetting(ISettingValueStorage storage, Type type, string name)
        {
            // Stays null when no branch below matches the member type, for example a List<int>, a
            // char, or any other unlisted type. The caller then logs a warning and skips the
            // member.
            ISetting result = null;

            // Both sources are computed once and shared by whichever branch runs below.
            IStringSource displayNameSource = GetDisplayNameSource(name);
            IStringSource descriptionSource = GetDescriptionSource();

            // The enum type is only known at run time, so the generic metadata and setting types
            // are built with MakeGenericType. Both setting variants are looked up by a constructor
            // that takes RestrictedSettingMetadata of that enum.
            if (type.IsEnum)
            {
                Type metaType = typeof(RestrictedSettingMetadata<>).MakeGenericType(type);
                Type[] ctorTypes = new Type[] { metaType };
                ConstructorInfo ctor;

                // An enum marked with FlagsAttribute gets a FlagSetting, which fits combined bit
                // values. Any other enum gets an EnumSetting.
                if (type.GetCustomAttributes(typeof(FlagsAttribute), true).Length > 0)
                {
                    ctor = typeof(FlagSetting<>).MakeGenericType(type).GetConstructor(ctorTypes);
                }
                else
                {
                    ctor = typeof(EnumSetting<>).MakeGenericType(type).GetConstructor(ctorTypes);
                }

                // The metadata is created without type arguments and cast to the non-generic
                // ParameterMetadata base, so the common properties can be set directly.
                ParameterMetadata pm = (ParameterMetadata)Activator.CreateInstance(metaType);

                pm.Name = name;
                pm.IsAdvanced = Advanced;
                pm.DisplayNameSource = displayNameSource;
                pm.DescriptionSource = descriptionSource;
                pm.Category = Category;
                // DefaultValue and ValueStorage have types that depend on the enum, so they are
                // set by name through reflection. A null Default becomes the enum's zero value
                // from Activator.CreateInstance.
                metaType.GetProperty("DefaultValue").SetValue(pm, Default ?? Activator.CreateInstance(type));
                metaType.GetProperty("ValueStorage").SetValue(pm, storage);

                // The reflected constructor receives the filled metadata as its single argument.
                result = (ISetting)ctor.Invoke(new object[] { pm });
            }
            else if (type.IsPrimitive)
            {
                // Among primitive types only bool and the numeric types below have branches. Char,
                // IntPtr and UIntPtr fall through and leave result null.
                if (type == typeof(Boolean))
                {
                    // Booleans use plain SettingMetadata, so Minimum, Maximum and Step on the
                    // attribute are ignored for them.
                    result = new BooleanSetting(new SettingMetadata<bool>
                    {
                        ValueStorage = (ISettingValueStorage<Boolean>)storage,
                        Name = name,
                        DisplayNameSource = displayNameSource,
                        Category = Category,
                        IsAdvanced = Advanced,
                        FormatString = FormatString,
                        DefaultValue = Unbox(Default, false),
                        DescriptionSource = descriptionSource
                    });
                }
                else if (type == typeof(Byte))
                {
                    // Example: [Setting("X", 5)] on a byte property passes a boxed Int32 5, which
                    // Unbox converts to (byte)5. A Default of 300 overflows and gives 0, and
                    // missing bounds give 0..255 with step 1.
                    result = new ByteSetting(new IntervalSettingMetadata<Byte>
                    {
                        ValueStorage = (ISettingValueStorage<Byte>)storage,
                        Name = name,
                        DisplayNameSource = displayNameSource,
                        Category = Category,
                        IsAdvanced = Advanced,
                        FormatString = FormatString,
                        DefaultValue = Unbox(Default, (Byte)0),
                        MinimumValue = Unbox(Minimum, Byte.MinValue),
                        MaximumValue = Unbox(Maximum, Byte.MaxValue),
                        Step = Unbox(Step, (Byte)1),
                        DescriptionSource = descriptionSource,
                        SafeMode = true
                    });
                }
                else if (type == typeof(SByte))
                {
                    // Same pattern as the byte branch with SByte limits: unset bounds become
                    // -128..127 and an unset step becomes 1.
                    result = new IntegerSetting<SByte>(new IntervalSettingMetadata<SByte>
                    {
                        ValueStorage = (ISettingValueStorage<SByte>)storage,
                        Name = name,
                        DisplayNameSource = displayNameSource,
                        Category = Category,
                        IsAdvanced = Advanced,
                        FormatString = FormatString,
                        DefaultValue = Unbox(Default, (SByte)0),
                        MinimumValue = Unbox(Minimum, SByte.MinValue),
                        MaximumValue = Unbox(Maximum, SByte.MaxValue),
                        Step = Unbox(Step, (SByte)1),
                        DescriptionSource = descriptionSource,
                        SafeMode = true
                    });
                }
                else if (type == typeof(Int16))
                {
                    // Int16 gets its own setting class. Unset bounds become -32768..32767 and step
                    // 1, as in the other integer branches.
                    result = new ShortSetting(new IntervalSettingMetadata<Int16>
                    {
                        ValueStorage = (ISettingValueStorage<Int16>)storage,
                        Name = name,
                        DisplayNameSource = displayNameSource,
                        Category = Category,
                        IsAdvanced = Advanced,
                        FormatString = FormatString,
                        DefaultValue = Unbox(Default, (Int16)0),
                        MinimumValue = Unbox(Minimum, Int16.MinValue),
                        MaximumValue = Unbox(Maximum, Int16.MaxValue),
                        Step = Unbox(Step, (Int16)1),
                        DescriptionSource = descriptionSource,
                        SafeMode = true
                    });
                }
                else if (type == typeof(UInt16))
                {
                    // UInt16 uses the generic integer setting. Its fallback range is 0..65535.
                    result = new IntegerSetting<UInt16>(new IntervalSettingMetadata<UInt16>
                    {
                        ValueStorage = (ISettingValueStorage<UInt16>)storage,
                        Name = name,
                        DisplayNameSource = displayNameSource,
                        Category = Category,
                        IsAdvanced = Advanced,
                        FormatString = FormatString,
                        DefaultValue = Unbox(Default, (UInt16)0),
                        MinimumValue = Unbox(Minimum, UInt16.MinValue),
                        MaximumValue = Unbox(Maximum, UInt16.MaxValue),
                        Step = Unbox(Step, (UInt16)1),
                        DescriptionSource = descriptionSource,
                        SafeMode = true
                    });
                }
                else if (type == typeof(Int32))
                {
                    // An Int32 literal from an attribute already matches T here, so no conversion
                    // happens. Unset bounds span the full Int32 range.
                    result = new IntegerSetting(new IntervalSettingMetadata<Int32>
                    {
                        ValueStorage = (ISettingValueStorage<Int32>)storage,
                        Name = name,
                        DisplayNameSource = displayNameSource,
                        Category = Category,
                        IsAdvanced = Advanced,
                        FormatString = FormatString,
                        DefaultValue = Unbox(Default, 0),
                        MinimumValue = Unbox(Minimum, Int32.MinValue),
                        MaximumValue = Unbox(Maximum, Int32.MaxValue),
                        Step = Unbox(Step, 1),
                        DescriptionSource = descriptionSource,
                        SafeMode = true
                    });
                }
                else if (type == typeof(UInt32))
                {
                    // UInt32 default range is 0..UInt32.MaxValue. A negative attribute literal
                    // fails conversion and falls back.
                    result = new IntegerSetting<UInt32>(new IntervalSettingMetadata<UInt32>
                    {
                        ValueStorage = (ISettingValueStorage<UInt32>)storage,
                        Name = name,
                        DisplayNameSource = displayNameSource,
                        Category = Category,
                        IsAdvanced = Advanced,
                        FormatString = FormatString,
                        DefaultValue = Unbox(Default, (UInt32)0),
                        MinimumValue = Unbox(Minimum, UInt32.MinValue),
                        MaximumValue = Unbox(Maximum, UInt32.MaxValue),
                        Step = Unbox(Step, (UInt32)1),
                        DescriptionSource = descriptionSource,
                        SafeMode = true
                    });
                }
                else if (type == typeof(Int64))
                {
                    // Int64 defaults need conversion, because attribute literals like 5 are Int32.
                    // Unbox turns them into 5L.
                    result = new IntegerSetting<Int64>(new IntervalSettingMetadata<Int64>
                    {
                        ValueStorage = (ISettingValueStorage<Int64>)storage,
                        Name = name,
                        DisplayNameSource = displayNameSource,
                        Category = Category,
                        IsAdvanced = Advanced,
                        FormatString = FormatString,
                        DefaultValue = Unbox(Default, 0L),
                        MinimumValue = Unbox(Minimum, Int64.MinValue),
                        MaximumValue = Unbox(Maximum, Int64.MaxValue),
                        Step = Unbox(Step, 1L),
                        DescriptionSource = descriptionSource,
                        SafeMode = true
                    });
                }
                else if (type == typeof(UInt64))
                {
                    // UInt64 mirrors the other unsigned branches, with fallback range
                    // 0..UInt64.MaxValue and step 1.
                    result = new IntegerSetting<UInt64>(new IntervalSettingMetadata<UInt64>
                    {
                        ValueStorage = (ISettingValueStorage<UInt64>)storage,
                        Name = name,
                        DisplayNameSource = displayNameSource,
                        Category = Category,
                        IsAdvanced = Advanced,
                        FormatString = FormatString,
                        DefaultValue = Unbox(Default, (UInt64)0),
                        MinimumValue = Unbox(Minimum, UInt64.MinValue),
                        MaximumValue = Unbox(Maximum, UInt64.MaxValue),
                        Step = Unbox(Step, (UInt64)1),
                        DescriptionSource = descriptionSource,
                        SafeMode = true
                    });
                }
                else if (type == typeof(Single))
                {
                    // A double literal such as 0.5 given for a float member is converted to 0.5F.
                    // Unset bounds span Single.MinValue..Single.MaxValue.
                    result = new FloatSetting(new IntervalSettingMetadata<Single>
                    {
                        ValueStorage = (ISettingValueStorage<Single>)storage,
                        Name = name,
                        DisplayNameSource = displayNameSource,
                        Category = Category,
                        IsAdvanced = Advanced,
                        FormatString = FormatString,
                        DefaultValue = Unbox(Default, 0F),
                        MinimumValue = Unbox(Minimum, Single.MinValue),
                        MaximumValue = Unbox(Maximum, Single.MaxValue),
                        Step = Unbox(Step, 1F),
                        DescriptionSource = descriptionSource,
                        SafeMode = true
                    });
                }
                else if (type == typeof(Double))
                {
                    // Double branch. Unset bounds span the whole double range and the fallback
                    // step is 1.
                    result = new DoubleSetting(new IntervalSettingMetadata<Double>
                    {
                        ValueStorage = (ISettingValueStorage<Double>)storage,
                        Name = name,
                        DisplayNameSource = displayNameSource,
                        Category = Category,
                        IsAdvanced = Advanced,
                        FormatString = FormatString,
                        DefaultValue = Unbox(Default, (Double)0),
                        MinimumValue = Unbox(Minimum, Double.MinValue),
                        MaximumValue = Unbox(Maximum, Double.MaxValue),
                        Step = Unbox(Step, 1D),
                        DescriptionSource = descriptionSource,
                        SafeMode = true
                    });
                }
            }
            else if (type == typeof(decimal))
            {
                // Decimal is not a primitive type, so it is tested after the primitive block.
                // Attribute arguments cannot be decimal constants, so a value such as 1.5 arrives
                // as a double and is converted to 1.5m.
                result = new FloatSetting<decimal>(new IntervalSettingMetadata<decimal>
                {
                    ValueStorage = (ISettingValueStorage<decimal>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = Unbox(Default, (decimal)0),
                    MinimumValue = Unbox(Minimum, Decimal.MinValue),
                    MaximumValue = Unbox(Maximum, Decimal.MaxValue),
                    Step = Unbox(Step, (decimal)1),
                    DescriptionSource = descriptionSource,
                    SafeMode = true
                });
            }
            else if (type == typeof(DateTime))
            {
                // The fallback default DateTime.Now is taken when the setting is created, not when
                // it is read. Unset bounds use the DateTimePicker limits, and no Step is set for
                // this type.
                result = new DateTimeSetting(new IntervalSettingMetadata<DateTime>
                {
                    ValueStorage = (ISettingValueStorage<DateTime>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = Unbox(Default, DateTime.Now),
                    MinimumValue = Unbox(Minimum, DateTimePicker.MinimumDateTime),
                    MaximumValue = Unbox(Maximum, DateTimePicker.MaximumDateTime),
                    DescriptionSource = descriptionSource,
                    SafeMode = true
                });
            }
            else if (type == typeof(TimeSpan))
            {
                // TimeSpan has a fallback step of one millisecond and a fallback range of
                // TimeSpan.MinValue..MaxValue.
                result = new TimeSpanSetting(new IntervalSettingMetadata<TimeSpan>
                {
                    ValueStorage = (ISettingValueStorage<TimeSpan>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = Unbox(Default, TimeSpan.Zero),
                    MinimumValue = Unbox(Minimum, TimeSpan.MinValue),
                    MaximumValue = Unbox(Maximum, TimeSpan.MaxValue),
                    Step = Unbox(Step, TimeSpan.FromMilliseconds(1)),
                    DescriptionSource = descriptionSource,
                    SafeMode = true
                });
            }
            else if (type == typeof(IPAddress))
            {
                // Addresses use plain SettingMetadata with no range or step. Without a usable
                // Default the loopback address is used.
                result = new IPAddressSetting(new SettingMetadata<IPAddress>
                {
                    ValueStorage = (ISettingValueStorage<IPAddress>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = Unbox(Default, IPAddress.Loopback),
                    DescriptionSource = descriptionSource
                });
            }
            else if (type == typeof(IPEndPoint))
            {
                // The fallback endpoint is loopback with port 0. A new instance is built on each
                // call.
                result = new IPEndPointSetting(new SettingMetadata<IPEndPoint>
                {
                    ValueStorage = (ISettingValueStorage<IPEndPoint>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = Unbox(Default, new IPEndPoint(IPAddress.Loopback, 0)),
                    DescriptionSource = descriptionSource
                });
            }
            else if (type == typeof(Size))
            {
                // Size bounds are applied per component. Unset bounds give each of width and
                // height the full Int32 range, and the step is 1 in each dimension.
                result = new SizeSetting(new IntervalSettingMetadata<Size>
                {
                    ValueStorage = (ISettingValueStorage<Size>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = Unbox(Default, Size.Empty),
                    MinimumValue = Unbox(Minimum, new Size(Int32.MinValue, Int32.MinValue)),
                    MaximumValue = Unbox(Maximum, new Size(Int32.MaxValue, Int32.MaxValue)),
                    Step = Unbox(Step, new Size(1, 1)),
                    DescriptionSource = descriptionSource,
                    SafeMode = true
                });
            }
            else if (type == typeof(SizeF))
            {
                // Float counterpart of the Size branch, with Single limits for both components.
                result = new SizeFSetting(new IntervalSettingMetadata<SizeF>
                {
                    ValueStorage = (ISettingValueStorage<SizeF>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = Unbox(Default, SizeF.Empty),
                    MinimumValue = Unbox(Minimum, new SizeF(Single.MinValue, Single.MinValue)),
                    MaximumValue = Unbox(Maximum, new SizeF(Single.MaxValue, Single.MaxValue)),
                    Step = Unbox(Step, new SizeF(1, 1)),
                    DescriptionSource = descriptionSource,
                    SafeMode = true
                });
            }
            else if (type == typeof(Point))
            {
                // Point bounds and step work per coordinate like Size. The fallback default is
                // Point.Empty (0,0).
                result = new PointSetting(new IntervalSettingMetadata<Point>
                {
                    ValueStorage = (ISettingValueStorage<Point>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = Unbox(Default, Point.Empty),
                    MinimumValue = Unbox(Minimum, new Point(Int32.MinValue, Int32.MinValue)),
                    MaximumValue = Unbox(Maximum, new Point(Int32.MaxValue, Int32.MaxValue)),
                    Step = Unbox(Step, new Point(1, 1)),
                    DescriptionSource = descriptionSource,
                    SafeMode = true
                });
            }
            else if (type == typeof(PointF))
            {
                // PointF counterpart with Single limits for both coordinates.
                result = new PointFSetting(new IntervalSettingMetadata<PointF>
                {
                    ValueStorage = (ISettingValueStorage<PointF>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = Unbox(Default, PointF.Empty),
                    MinimumValue = Unbox(Minimum, new PointF(Single.MinValue, Single.MinValue)),
                    MaximumValue = Unbox(Maximum, new PointF(Single.MaxValue, Single.MaxValue)),
                    Step = Unbox(Step, new PointF(1, 1)),
                    DescriptionSource = descriptionSource,
                    SafeMode = true
                });
            }
            else if (type == typeof(Rectangle))
            {
                // All four rectangle components, including width and height, get
                // Int32.MinValue..Int32.MaxValue when bounds are unset. The step is 1 for each.
                result = new RectangleSetting(new IntervalSettingMetadata<Rectangle>
                {
                    ValueStorage = (ISettingValueStorage<Rectangle>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = Unbox(Default, Rectangle.Empty),
                    MinimumValue = Unbox(Minimum, new Rectangle(Int32.MinValue, Int32.MinValue, Int32.MinValue, Int32.MinValue)),
                    MaximumValue = Unbox(Maximum, new Rectangle(Int32.MaxValue, Int32.MaxValue, Int32.MaxValue, Int32.MaxValue)),
                    Step = Unbox(Step, new Rectangle(1, 1, 1, 1)),
                    DescriptionSource = descriptionSource,
                    SafeMode = true
                });
            }
            else if (type == typeof(RectangleF))
            {
                // RectangleF mirrors the Rectangle branch with Single limits.
                result = new RectangleFSetting(new IntervalSettingMetadata<RectangleF>
                {
                    ValueStorage = (ISettingValueStorage<RectangleF>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = Unbox(Default, RectangleF.Empty),
                    MinimumValue = Unbox(Minimum, new RectangleF(Single.MinValue, Single.MinValue, Single.MinValue, Single.MinValue)),
                    MaximumValue = Unbox(Maximum, new RectangleF(Single.MaxValue, Single.MaxValue, Single.MaxValue, Single.MaxValue)),
                    Step = Unbox(Step, new RectangleF(1, 1, 1, 1)),
                    DescriptionSource = descriptionSource,
                    SafeMode = true
                });
            }
            else if (type == typeof(Color))
            {
                // Colors have no range. Without a usable Default the color is black.
                result = new ColorSetting(new SettingMetadata<Color>
                {
                    ValueStorage = (ISettingValueStorage<Color>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = Unbox(Default, Color.Black),
                    DescriptionSource = descriptionSource
                });
            }
            else if (type == typeof(String))
            {
                // Strings skip Unbox. A string Default is used directly, any other value is turned
                // into a string (42 becomes "42"), and null or a null ToString result becomes an
                // empty string.
                String defaultValue = Default as String ?? (Default != null ? Default.ToString() ?? String.Empty : String.Empty);

                result = new StringSetting(new StringSettingMetadata
                {
                    ValueStorage = (ISettingValueStorage<String>)storage,
                    Name = name,
                    DisplayNameSource = displayNameSource,
                    Category = Category,
                    IsAdvanced = Advanced,
                    FormatString = FormatString,
                    DefaultValue = defaultValue,
                    DescriptionSource = descriptionSource
                });
            }

            // May be null, as noted above. An InvalidCastException from a storage cast in any
            // branch propagates to the caller instead.
            return result;
        }

        /// <summary>
        /// Builds settings for every public property, then every public field, of the type, ordered
        /// by OrderId. obj is passed through to the storages and may be null when called with only
        /// a type.
        /// </summary>
        private static IEnumerable<ISetting> _get_settings(Type type, object obj)
        {
            // result and orderIds are parallel lists: orderIds[i] is the OrderId of result[i].
            // They are always inserted at the same index to keep them aligned.
            List<ISetting> result = new List<ISetting>();
            List<int> orderIds = new List<int>();

            // Type.GetProperties() without binding flags returns public instance and static
            // properties only.
            foreach (PropertyInfo pi in type.GetProperties())
            {
                object[] o = pi.GetCustomAttributes(typeof(SettingAttribute), true);
                // Only members carrying exactly one SettingAttribute are turned into settings. Any
                // other count is silently skipped here.
                if (o != null && o.Length == 1)
                {
                    try
                    {
                        SettingAttribute attr = (SettingAttribute)o[0];
                        // Virtual dispatch lets a derived attribute build its own setting for the
                        // member.
                        ISetting setting = attr.CreateSetting(obj, pi);
                        if (setting != null)
                        {
                            // The attribute array variable is reused to look up an optional
                            // control customization on the same property.
                            o = pi.GetCustomAttributes(typeof(SettingControlAttribute), true);

                            SettingControlOptions options = null;

                            if (o != null && o.Length == 1)
                            {
                                try
                                {
                                    // Control options are built from the concrete setting class
                                    // and the property type. A failure only drops the custom
                                    // control; the setting itself is still added.
                                    options = ((SettingControlAttribute)o[0]).GetSettingControlOptions(setting.GetType(), pi.PropertyType);
                                    setting.SettingControlOptions = options;
                                }
                                catch (Exception exc)
                                {
                                    Log.ErrorFormat(exc, "Error generating custom control for property '{0}' of object '{1}'.", pi.Name, obj);
                                }
                            }
                            else
                            {
                                // Without a SettingControlAttribute, the options the setting
                                // already carries are used, so the tooltip fallback below can
                                // still apply.
                                options = setting.SettingControlOptions;
                            }

                            // An empty tooltip is filled with the setting's description, so the
                            // description shows on hover unless a tooltip was set explicitly.
                            if (options != null && String.IsNullOrEmpty(options.ToolTip))
                            {
                                options.ToolTip = setting.Description;
                            }

                            // Insertion sort from the end: walk back past larger OrderIds only.
                            // With orderIds [0,5,5], a new 5 goes to index 3, after the equal
                            // ones, so declaration order is kept. A new 2 goes to index 1, giving
                            // [0,2,5,5].
                            int index = result.Count;

                            while (index > 0 && orderIds[index - 1] > attr.OrderId)
                            {
                                index--;
                            }

                            result.Insert(index, setting);
                            orderIds.Insert(index, attr.OrderId);
                        }
                        else
                        {
                            // Reached for member types CreateSetting has no branch for.
                            Log.WarnFormat("Unable to generate setting for property '{0}' of object '{1}'.", pi.Name, obj);
                        }
                    }
                    catch (Exception exc)
                    {
                        // A throw while building one property's setting is logged and the loop
                        // moves on to the next property.
                        Log.ErrorFormat(exc, "Error generating setting for property '{0}' of object '{1}'.", pi.Name, obj);
                    }
                }
            }

            // Fields are merged into the same ordered list after all properties. A field with the
            // same OrderId as a property therefore lands after it.
            foreach (FieldInfo fi in type.GetFields())
            {
                object[] o = fi.GetCustomAttributes(typeof(SettingAttribute), true);
                if (o != null && o.Length == 1)
                {
                    try
                    {
                        SettingAttribute attr = (SettingAttribute)o[0];
                        ISetting setting = attr.CreateSetting(obj, fi);
                        if (setting != null)
                        {
                            o = fi.GetCustomAttributes(typeof(SettingControlAttribute), true);
                            if (o != null && o.Length == 1)
                            {
                                try
                                {
                                    // For fields the options come only from a
                                    // SettingControlAttribute, and no tooltip fallback is applied
                                    // in this loop.
                                    setting.SettingControlOptions = ((SettingControlAttribute)o[0]).GetSettingControlOptions(setting.GetType(), fi.FieldType);
                                }
                                catch (Exception exc)
                                {
                                    Log.ErrorFormat(exc, "Error generating custom control for field '{0}' of object '{1}'.", fi.Name, obj);
                                }
                            }

                            // Same stable insertion as for properties, keeping result and orderIds
                            // aligned.
                            int index = result.Count;

                            while (index > 0 && orderIds[index - 1] > attr.OrderId)
                            {
                                index--;
                            }

                            result.Insert(index, setting);
                            orderIds.Insert(index, attr.OrderId);
                        }
                        else
                        {
                            Log.WarnFormat("Unable to generate setting for field '{0}' of object '{1}'.", fi.Name, obj);
                        }
                    }
                    catch (Exception exc)
                    {
                        // As for properties, one failing field is logged and does not stop the
                        // loop.
                        Log.ErrorFormat(exc, "Error generating setting for field '{0}' of object '{1}'.", fi.Name, obj);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a range of supported settings for a given object.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <returns>Range of supported settings.</returns>
        public static IEnumerable<ISetting> GetSettings(object obj)
        {
            // The null check comes before obj.GetType(), which would otherwise throw a
            // NullReferenceException.
            Argument.IsNotNull(obj, nameof(obj));

            return _get_settings(obj.GetType(), obj);
        }

        /// <summary>
        /// Gets a range of supported settings for a given class.
        /// </summary>
        /// <param name="type">Class.</param>
        /// <returns>Range of supported settings.</returns>
        public static IEnumerable<ISetting> GetSettings(Type type)
        {
            Argument.IsNotNull(type, nameof(type));

            // With no instance, null is passed as the object to every storage factory.
            return _get_settings(type, null);
        }

        /// <summary>
        /// Resets all properties with the <see cref="SettingAttribute"/>
        /// custom attribute to the default value as specified by the attribute.
        /// </summary>
        /// <param name="obj">The object to reset.</param>
        /// <param name="resetStatic">True to reset static fields and properties.</param>
        public static void ResetObject(object obj, bool resetStatic)
        {
            Argument.IsNotNull(obj, nameof(obj));

            // Lets the caller choose whether static members are reset along with instance members.
            ResetObject(obj.GetType(), obj, resetStatic);
        }

        /// <summary>
        /// Resets all properties with the <see cref="SettingAttribute"/>
        /// custom attribute to the default value as specified by the attribute.
        /// </summary>
        /// <param name="obj">The object to reset.</param>
        public static void ResetObject(object obj)
        {
            Argument.IsNotNull(obj, nameof(obj));

            // This overload resets static members as well as instance ones.
            ResetObject(obj.GetType(), obj, true);
        }

        /// <summary>
        /// Resets all static properties with the <see cref="SettingAttribute"/>
        /// custom attribute to the default value as specified by the attribute.
        /// </summary>
        /// <param name="type">Type to reset static fields of.</param>
        public static void ResetObject(Type type)
        {
            // With a null object, instance members are skipped in the private overload, so only
            // static members are reset.
            ResetObject(type, null, true);
        }

        /// <summary>
        /// Assigns each marked property and field its attribute's Default, converted to the member
        /// type. Static members are reset only when resetStatic is true, and instance members only
        /// when obj is not null.
        /// </summary>
        private static void ResetObject(Type type, object obj, bool resetStatic)
        {
            foreach (PropertyInfo pi in type.GetProperties())
            {
                object[] o = pi.GetCustomAttributes(typeof(SettingAttribute), true);
                if (o == null || o.Length == 0)
                {
                    continue;
                }

                // Unlike _get_settings, more than one attribute does not skip the member: a
                // warning is logged and the first attribute is used.
                if (o.Length > 1)
                {
                    Log.WarnFormat("More than 1 SettingAttribute specified for property '{0}' of '{1}'.", pi.Name, type.Name);
                }

                try
                {
                    object val = ((SettingAttribute)o[0]).Default;
                    object target = obj;
                    // GetSetMethod() returns only a public setter. Its IsStatic flag decides
                    // whether the property is treated as static.
                    MethodInfo mi = pi.GetSetMethod();
                    if (mi != null && mi.IsStatic)
                    {
                        if (!resetStatic)
                        {
                            continue;
                        }
                        // A static property is set with a null target.
                        target = null;
                    }
                    else if (obj == null)
                    {
                        // An instance property cannot be reset without an object, which is the
                        // case for ResetObject(Type).
                        continue;
                    }

                    if (val == null)
                    {
                        // A null Default means the type's own default: a zero-filled instance for
                        // value types (0 for int, false for bool) and null for reference types.
                        pi.SetValue(target, pi.PropertyType.IsValueType ? Activator.CreateInstance(pi.PropertyType) : null, null);
                    }
                    else
                    {
                        // Converts loosely typed defaults, so Default 5 on a double property
                        // becomes 5.0. A value that cannot be converted, such as "abc" for an int,
                        // throws and is logged below.
                        val = Convert.ChangeType(val, pi.PropertyType);
                        pi.SetValue(target, val, null);
                    }
                }
                catch (Exception exc)
                {
                    // A failure is logged per member, so the remaining properties and fields are
                    // still reset.
                    Log.ErrorFormat(exc, "Failed to reset value '{0}' of '{1}'.", pi.Name, type.Name);
                }
            }

            foreach (FieldInfo fi in type.GetFields())
            {
                object[] o = fi.GetCustomAttributes(typeof(SettingAttribute), true);
                if (o == null || o.Length == 0)
                {
                    continue;
                }

                if (o.Length > 1)
                {
                    Log.WarnFormat("More than 1 SettingAttribute specified for field '{0}' of '{1}'.", fi.Name, type.Name);
                }

                try
                {
                    SettingAttribute attr = (SettingAttribute)o[0];
                    object val = attr.Default;
                    // Static fields are skipped unless resetStatic is set. Otherwise they fall
                    // through to the assignment below.
                    if (fi.IsStatic)
                    {
                        if (!resetStatic)
                        {
                            continue;
                        }
                    }
                    else if (obj == null)
                    {
                        continue;
                    }

                    if (val == null)
                    {
                        // FieldInfo.SetValue ignores the object argument for static fields, so
                        // passing obj here is harmless when obj is non-null.
                        fi.SetValue(obj, fi.FieldType.IsValueType ? Activator.CreateInstance(fi.FieldType) : null);
                    }
                    else
                    {
                        // Same conversion rule as for properties, with failures caught and logged
                        // per field.
                        val = Convert.ChangeType(val, fi.FieldType);
                        fi.SetValue(obj, val);
                    }
                }
                catch (Exception exc)
                {
                    Log.ErrorFormat(exc, "Failed to reset value '{0}' of '{1}'.", fi.Name, type.Name);
                }
            }
        }

        /// <summary>
        /// Creates settings for a given property.
        /// </summary>
        /// <param name="obj">Object that the property belongs to. Could be null for static properties.</param>
        /// <param name="prop">Property.</param>
        /// <returns>Created setting.</returns>
        public virtual ISetting CreateSetting(object obj, PropertyInfo prop)
        {
            Argument.IsNotNull(prop, nameof(prop));

            // The property is wrapped in a value storage, and the setting is built from the
            // property's declared type and name.
            return CreateSetting(PropertySettingValueStorage.Create(obj, prop), prop.PropertyType, prop.Name);
        }

        /// <summary>
        /// Creates settings for a given field.
        /// </summary>
        /// <param name="obj">Object that the field belongs to. Could be null for static fields.</param>
        /// <param name="field">Field.</param>
        /// <returns>Created setting.</returns>
        public virtual ISetting CreateSetting(object obj, FieldInfo field)
        {
            Argument.IsNotNull(field, nameof(field));

            // A null object selects the single-argument storage factory, which takes only the
            // field. Otherwise the field is bound to the given instance.
            return CreateSetting(
                obj != null ? FieldSettingValueStorage.Create(obj, field) : FieldSettingValueStorage.Create(field),
                field.FieldType, field.Name
            );
        }
    }
}
