using Dalledor.Setup.Controls;
using Dalledor.Storage;
using System;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Numeric setting class.
/// </summary>
/// <typeparam name="TInteger">
/// Storage primitive datatype.
/// </typeparam>
/// <typeparam name="TFloat">
/// Reported primitive datatype.
/// </typeparam>
public class NumericSetting<TInteger, TFloat> : BaseIntervalSetting<TInteger>
	where TInteger : struct, IEquatable<TInteger>, IComparable<TInteger>
	where TFloat : struct, IEquatable<TFloat>, IComparable<TFloat>
{
	#region Constructors and destructor.

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="metadata">
	/// Metadata object.
	/// </param>
	public NumericSetting(IntervalSettingMetadata<TInteger> metadata)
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
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public NumericSetting(ISettingValueStorage<TInteger> storage, string name, string displayName,
		SettingCategory category, bool advanced, string formatString, TInteger min, TInteger max, TInteger def,
		TFloat minVal, TFloat maxVal, bool safeMode)
		: base(storage, name, displayName, category, advanced, formatString, min, max,
			(TInteger)Convert.ChangeType(1, typeof (TInteger)), def, safeMode)
	{
		// This is the real-valued range shown to users. The integer range min..max passed to the
		// base class is what is actually stored. The step is always 1 here.
		MinimumValue = minVal;
		MaximumValue = maxVal;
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
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public NumericSetting(ISettingValueStorage storage, string name, string displayName,
		SettingCategory category, bool advanced, string formatString, TInteger min, TInteger max, TInteger def,
		TFloat minVal, TFloat maxVal, bool safeMode)
		: base((ISettingValueStorage<TInteger>)storage, name, displayName, category, advanced, formatString, min, max,
			(TInteger)Convert.ChangeType(1, typeof (TInteger)), def, safeMode)
	{
		MinimumValue = minVal;
		MaximumValue = maxVal;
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
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public NumericSetting(string name, string displayName,
		SettingCategory category, bool advanced, string formatString, TInteger min, TInteger max, TInteger def,
		TFloat minVal, TFloat maxVal, bool safeMode)
		: base(name, displayName, category, advanced, formatString, min, max,
			(TInteger)Convert.ChangeType(1, typeof (TInteger)), def, safeMode)
	{
		MinimumValue = minVal;
		MaximumValue = maxVal;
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
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	public NumericSetting(string name, string displayName,
		SettingCategory category, bool advanced, string formatString, TInteger min, TInteger max, TInteger def,
		TFloat minVal, TFloat maxVal)
		: this(name, displayName, category, advanced, formatString, min, max, def, minVal, maxVal, false)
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
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	public NumericSetting(string name, string displayName,
		SettingCategory category, string formatString, TInteger min, TInteger max, TInteger def,
		TFloat minVal, TFloat maxVal)
		: this(name, displayName, category, false, formatString, min, max, def, minVal, maxVal, false)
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
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	public NumericSetting(string name, string displayName,
		string formatString, TInteger min, TInteger max, TInteger def, TFloat minVal, TFloat maxVal)
		: this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, minVal, maxVal,
			false)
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
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public NumericSetting(string name, string displayName,
		SettingCategory category, string formatString, TInteger min, TInteger max, TInteger def,
		TFloat minVal, TFloat maxVal, bool safeMode)
		: this(name, displayName, category, false, formatString, min, max, def, minVal, maxVal, safeMode)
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
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public NumericSetting(string name, string displayName,
		string formatString, TInteger min, TInteger max, TInteger def, TFloat minVal, TFloat maxVal, bool safeMode)
		: this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, minVal, maxVal, safeMode)
	{
	}

	#endregion

	#region IFloatSetting members.

	/// <summary>
	/// Computes value of the object from float precision range argument.
	/// </summary>
	/// <param name="val">
	/// Input value.
	/// </param>
	/// <returns>
	/// Computed value from the float range.
	/// </returns>
	public TFloat ComputeRealValue(TInteger val)
	{
		if (MinimumValue.Equals(Minimum))
		{
			if (MaximumValue.Equals(Maximum))
			{
				return (TFloat) Convert.ChangeType(val, typeof (TFloat));
			}
		}

		// This maps the stored integer linearly from [Minimum, Maximum] onto [MinimumValue,
		// MaximumValue]. For example, with an integer range of 0..100 and a real range of
		// 0.0..1.0, 25 becomes 0 + 1.0 * (25 - 0) / (100 - 0) = 0.25.
		return (TFloat) Convert.ChangeType(
			Convert.ToDouble(MinimumValue) + (Convert.ToDouble(MaximumValue) - Convert.ToDouble(MinimumValue))*
			(Convert.ToDouble(val) - Convert.ToDouble(Minimum))/
			(Convert.ToDouble(Maximum) - Convert.ToDouble(Minimum)), typeof (TFloat));
	}

	/// <summary>
	/// Gets or sets float precision value.
	/// </summary>
	public TFloat FloatValue
	{
		get => ComputeRealValue(_valueStorage.Value);
		set
		{
			// The real value must lie within [MinimumValue, MaximumValue], whatever the safe mode.
			// The Verify calls reject anything outside that range.
			Verify.Argument.IsInRange((value.CompareTo(MinimumValue) >= 0), "value",
				"Value must be >= MinimumValue.");
			Verify.Argument.IsInRange((value.CompareTo(MaximumValue) <= 0), "value",
				"Value must be <= MaximumValue.");

			// This is the inverse mapping, done in doubles and then cast to long, which truncates
			// toward zero. With the 0..100 to 0.0..1.0 example, 0.25 becomes 25 and 0.257 becomes
			// 25.7, which truncates to 25. A round trip can therefore lose up to one integer step.
			TInteger iVal =
				(TInteger)
					Convert.ChangeType(
						Convert.ToInt64(Minimum) +
						(long)
							((Convert.ToDouble(value) - Convert.ToDouble(MinimumValue))*
							 Convert.ToDouble(Convert.ToInt64(Maximum) - Convert.ToInt64(Minimum))/
							 (Convert.ToDouble(MaximumValue) - Convert.ToDouble(MinimumValue))), typeof (TInteger));

			// Clamps the result back into the integer range, in case conversion rounding lands
			// just outside it.
			if (iVal.CompareTo(Minimum) == -1)
			{
				iVal = Minimum;
			}

			if (iVal.CompareTo(Maximum) == 1)
			{
				iVal = Maximum;
			}

			if (!_valueStorage.Equals(iVal))
			{
				TInteger oldValue = _valueStorage.Value;
				// The storage is written directly rather than through the base setter. The change
				// notification is raised by hand with the previous value.
				_valueStorage.Value = iVal;
				RaiseChanged(oldValue);
			}
		}
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets minimum real value.
	/// </summary>
	public TFloat MinimumValue { get; }

	/// <summary>
	/// Gets maximum real value.
	/// </summary>
	public TFloat MaximumValue { get; }

	#endregion

	#region BaseSetting<int> members.

	/// <inheritdoc />
	public override string FormatValue(TInteger value)
	{
		// Display text shows the real value, not the stored integer. For example, with format
		// "{0:F2}" and the 0..100 to 0.0..1.0 mapping, 25 shows as "0.25".
		return string.Format(_formatString, ComputeRealValue(value));
	}

	/// <inheritdoc />
	protected override SettingControlOptions CreateDefaultSettingControlOptions()
	{
		// The editor works on the integer range. The real value is only derived for display.
		return TrackBarSettingControl<TInteger>.CreateSettingControlOptions();
	}

	#endregion
}

/// <summary>
/// Non-strict type setting class for <see cref="int" /> and <see cref="double" /> as backing data types.
/// </summary>

public sealed class NumericSetting : NumericSetting<int, double>
{
	#region Constructors and destructor.

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="metadata">
	/// Metadata object.
	/// </param>
	public NumericSetting(IntervalSettingMetadata<int> metadata)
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
	/// <param name="def">
	/// Default setting value.
	/// </param>
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public NumericSetting(ISettingValueStorage<int> storage, string name, string displayName,
		SettingCategory category, bool advanced, string formatString, int min, int max, int def, double minVal,
		double maxVal, bool safeMode)
		: base(storage, name, displayName, category, advanced, formatString, min, max, def, minVal, maxVal, safeMode)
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
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public NumericSetting(string name, string displayName,
		SettingCategory category, bool advanced, string formatString, int min, int max, int def, double minVal,
		double maxVal, bool safeMode) : base(name, displayName, category, advanced, formatString, min, max, def,
			minVal, maxVal, safeMode)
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
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	public NumericSetting(string name, string displayName,
		SettingCategory category, bool advanced, string formatString, int min, int max, int def, double minVal,
		double maxVal) : this(name, displayName, category, advanced, formatString, min, max, def, minVal, maxVal,
		false)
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
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	public NumericSetting(string name, string displayName,
		SettingCategory category, string formatString, int min, int max, int def, double minVal, double maxVal)
		: this(name, displayName, category, false, formatString, min, max, def, minVal, maxVal, false)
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
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	public NumericSetting(string name, string displayName,
		string formatString, int min, int max, int def, double minVal, double maxVal) : this(name, displayName,
		SettingCategory.Default, false, formatString, min, max, def, minVal, maxVal, false)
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
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public NumericSetting(string name, string displayName,
		SettingCategory category, string formatString, int min, int max, int def, double minVal, double maxVal,
		bool safeMode)
		: this(name, displayName, category, false, formatString, min, max, def, minVal, maxVal, safeMode)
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
	/// <param name="minVal">
	/// Min. float value.
	/// </param>
	/// <param name="maxVal">
	/// Max. float value.
	/// </param>
	/// <param name="safeMode">
	/// Indicates if values outside of a range [min, max] should be accepted or not.
	/// </param>
	public NumericSetting(string name, string displayName,
		string formatString, int min, int max, int def, double minVal, double maxVal, bool safeMode)
		: this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, minVal, maxVal, safeMode)
	{
	}

	#endregion
}
