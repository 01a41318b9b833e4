using Dalledor.Setup.Controls;
using Dalledor.Storage;
using System;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Setting base class for all integer types.
/// </summary>
/// <typeparam name="T">
/// Integer data type.
/// </typeparam>
public class IntegerSetting<T> : BaseIntervalSetting<T>
	where T : struct, IComparable<T>, IEquatable<T>
{
	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="metadata">
	/// Metadata object.
	/// </param>
	public IntegerSetting(IntervalSettingMetadata<T> metadata)
		: base(metadata)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="storage">
	/// Value storage for this setting.
	/// </param>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="step">
	/// Increment step.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category,
	                      bool advanced, string formatString, T min, T max, T step, T def, bool safeMode)
		: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="storage">
	/// Value storage for this setting.
	/// </param>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="step">
	/// Increment step.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category,
	                      bool advanced, string formatString, T min, T max, T step, T def, bool safeMode)
		: base((ISettingValueStorage<T>)storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="step">
	/// Increment step.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(string name, string displayName, SettingCategory category, bool advanced,
	                      string formatString, T min, T max, T step, T def, bool safeMode)
		: base(name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public IntegerSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString,
	                      T min, T max, T def, bool safeMode)
		: this(name, displayName, category, advanced, formatString, min, max, (T)Convert.ChangeType(1, typeof(T)), def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString,
	                      T min, T max, T def)
		: this(name, displayName, category, advanced, formatString, min, max, def, false)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(string name, string displayName, SettingCategory category, string formatString, T min, T max,
	                      T def)
		: this(name, displayName, category, false, formatString, min, max, def, false)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(string name, string displayName, string formatString, T min, T max, T def)
		: this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, false)
	{
	}


	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public IntegerSetting(string name, string displayName, SettingCategory category, string formatString, T min, T max,
	                      T def, bool safeMode)
		: this(name, displayName, category, false, formatString, min, max, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(string name, string displayName, string formatString, T min, T max, T def, bool safeMode)
		: this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, safeMode)
	{
	}

	/// <inheritdoc />
	protected override SettingControlOptions CreateDefaultSettingControlOptions()
	{
		// Integer settings get a track bar as their default editor. The editor is typed by the
		// same T as the setting, so its value range matches the stored integer type.
		return TrackBarSettingControl<T>.CreateSettingControlOptions();
	}
}

/// <summary>
/// Byte setting class.
/// </summary>

public sealed class ByteSetting : IntegerSetting<byte>
{
	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="metadata">
	/// Metadata object.
	/// </param>
	public ByteSetting(IntervalSettingMetadata<byte> metadata)
		: base(metadata)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="storage">
	/// Value storage for this setting.
	/// </param>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="step">
	/// Increment step.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public ByteSetting(ISettingValueStorage<byte> storage, string name, string displayName, SettingCategory category,
	                   bool advanced, string formatString, byte min, byte max, byte step, byte def, bool safeMode)
		: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="storage">
	/// Value storage for this setting.
	/// </param>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="step">
	/// Increment step.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public ByteSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category,
	                   bool advanced, string formatString, byte min, byte max, byte step, byte def, bool safeMode)
		: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="step">
	/// Increment step.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public ByteSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString,
	                   byte min, byte max, byte step, byte def, bool safeMode)
		: base(name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public ByteSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString,
	                   byte min, byte max, byte def, bool safeMode)
		: this(name, displayName, category, advanced, formatString, min, max, 1, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public ByteSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString,
	                   byte min, byte max, byte def)
		: this(name, displayName, category, advanced, formatString, min, max, 1, def, false)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public ByteSetting(string name, string displayName, SettingCategory category, string formatString, byte min, byte max,
	                   byte def)
		: this(name, displayName, category, false, formatString, min, max, 1, def, false)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public ByteSetting(string name, string displayName, string formatString, byte min, byte max, byte def)
		: this(name, displayName, SettingCategory.Default, false, formatString, min, max, 1, def, false)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public ByteSetting(string name, string displayName, SettingCategory category, string formatString, byte min, byte max,
	                   byte def, bool safeMode)
		: this(name, displayName, category, false, formatString, min, max, 1, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public ByteSetting(string name, string displayName, string formatString, byte min, byte max, byte def, bool safeMode)
		: this(name, displayName, SettingCategory.Default, false, formatString, min, max, 1, def, safeMode)
	{
	}
}


/// <summary>
/// Signed 16bit integer setting class.
/// </summary>

public sealed class ShortSetting : IntegerSetting<short>
{
	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="metadata">
	/// Metadata object.
	/// </param>
	public ShortSetting(IntervalSettingMetadata<short> metadata)
		: base(metadata)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="storage">
	/// Value storage for this setting.
	/// </param>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="step">
	/// Increment step.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public ShortSetting(ISettingValueStorage<short> storage, string name, string displayName, SettingCategory category,
	                    bool advanced, string formatString, short min, short max, short step, short def, bool safeMode)
		: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="storage">
	/// Value storage for this setting.
	/// </param>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="step">
	/// Increment step.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public ShortSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category,
	                    bool advanced, string formatString, short min, short max, short step, short def, bool safeMode)
		: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="step">
	/// Increment step.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public ShortSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString,
	                    short min, short max, short step, short def, bool safeMode)
		: base(name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public ShortSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString,
	                    short min, short max, short def, bool safeMode)
		: this(name, displayName, category, advanced, formatString, min, max, 1, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public ShortSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString,
	                    short min, short max, short def)
		: this(name, displayName, category, advanced, formatString, min, max, 1, def, false)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public ShortSetting(string name, string displayName, SettingCategory category, string formatString, short min,
	                    short max, short def)
		: this(name, displayName, category, false, formatString, min, max, 1, def, false)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public ShortSetting(string name, string displayName, string formatString, short min, short max, short def)
		: this(name, displayName, SettingCategory.Default, false, formatString, min, max, 1, def, false)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public ShortSetting(string name, string displayName, SettingCategory category, string formatString, short min,
	                    short max, short def, bool safeMode)
		: this(name, displayName, category, false, formatString, min, max, 1, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public ShortSetting(string name, string displayName, string formatString, short min, short max, short def,
	                    bool safeMode)
		: this(name, displayName, SettingCategory.Default, false, formatString, min, max, 1, def, safeMode)
	{
	}
}


/// <summary>
/// Signed integer setting class.
/// </summary>

public sealed class IntegerSetting : IntegerSetting<int>
{
	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="metadata">
	/// Metadata object.
	/// </param>
	public IntegerSetting(IntervalSettingMetadata<int> metadata)
		: base(metadata)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="storage">
	/// Value storage for this setting.
	/// </param>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="step">
	/// Increment step.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(ISettingValueStorage<int> storage, string name, string displayName, SettingCategory category,
	                      bool advanced, string formatString, int min, int max, int step, int def, bool safeMode)
		: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="storage">
	/// Value storage for this setting.
	/// </param>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="step">
	/// Increment step.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category,
	                      bool advanced, string formatString, int min, int max, int step, int def, bool safeMode)
		: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="step">
	/// Increment step.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString,
	                      int min, int max, int step, int def, bool safeMode)
		: base(name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public IntegerSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString,
	                      int min, int max, int def, bool safeMode)
		: this(name, displayName, category, advanced, formatString, min, max, 1, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="advanced">
	/// Indicates if this setting is advanced or not.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString,
	                      int min, int max, int def)
		: this(name, displayName, category, advanced, formatString, min, max, 1, def, false)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(string name, string displayName, SettingCategory category, string formatString, int min,
	                      int max, int def)
		: this(name, displayName, category, false, formatString, min, max, 1, def, false)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	public IntegerSetting(string name, string displayName, string formatString, int min, int max, int def)
		: this(name, displayName, SettingCategory.Default, false, formatString, min, max, 1, def, false)
	{
	}


	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="category">
	/// Setting category.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public IntegerSetting(string name, string displayName, SettingCategory category, string formatString, int min,
	                      int max, int def, bool safeMode)
		: this(name, displayName, category, false, formatString, min, max, 1, def, safeMode)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="name">
	/// Unique setting name.
	/// </param>
	/// <param name="displayName">
	/// Localized setting name.
	/// </param>
	/// <param name="formatString">
	/// Formatting string used during serialization/deserialization with strings.
	/// </param>
	/// <param name="min">
	/// Min. integer value.
	/// </param>
	/// <param name="max">
	/// Max. integer value.
	/// </param>
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public IntegerSetting(string name, string displayName, string formatString, int min, int max, int def, bool safeMode)
		: this(name, displayName, SettingCategory.Default, false, formatString, min, max, 1, def, safeMode)
	{
	}

}
