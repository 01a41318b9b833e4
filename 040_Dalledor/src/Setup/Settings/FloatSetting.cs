/*
 * Defines numeric interval settings edited through an up-down control: a generic form for any
 * comparable, equatable struct, plus closed forms for float and double. Every constructor chain
 * ends in the interval base class with a minimum, maximum, step, default and safe-mode flag. The
 * shorter overloads only fill in omitted arguments, using SettingCategory.Default for the category
 * and false for the advanced and safe-mode flags. The sealed FloatSetting and DoubleSetting repeat
 * the generic overload set, so callers can use them without type arguments.
 */
using System;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Any struct that implements IEquatable&lt;T&gt; and IComparable&lt;T&gt; fits the
	/// constraints, so types such as int or decimal are accepted as well.
	/// </summary>
	public class FloatSetting<T> : BaseIntervalSetting<T> where T : struct, IEquatable<T>, IComparable<T>
	{
		public FloatSetting(IntervalSettingMetadata<T> metadata) : base(metadata)
		{
		}

		/// <summary>
		/// Full form with typed storage; min, max, step and def are passed unchanged to the
		/// interval base.
		/// </summary>
		public FloatSetting(
			ISettingValueStorage<T> storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			T min,
			T max,
			T step,
			T def,
			bool safeMode)
			: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
		{
		}

		/// <summary>
		/// Casts the non-generic storage to the typed interface, so storage of another value type
		/// throws InvalidCastException here.
		/// </summary>
		public FloatSetting(
			ISettingValueStorage storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			T min,
			T max,
			T step,
			T def,
			bool safeMode)
			: base((ISettingValueStorage<T>)storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
		{
		}

		/// <summary>
		/// Omits storage, so the base constructor is called without a storage argument.
		/// </summary>
		public FloatSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			T min,
			T max,
			T step,
			T def,
			bool safeMode)
			: base(name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
		{
		}

		/// <summary>
		/// safeMode defaults to false.
		/// </summary>
		public FloatSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			T min,
			T max,
			T step,
			T def)
			: this(name, displayName, category, advanced, formatString, min, max, step, def, false)
		{
		}

		/// <summary>
		/// advanced and safeMode both default to false.
		/// </summary>
		public FloatSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			T min,
			T max,
			T step,
			T def)
			: this(name, displayName, category, false, formatString, min, max, step, def, false)
		{
		}

		/// <summary>
		/// The category becomes Default, and advanced and safeMode are both false.
		/// </summary>
		public FloatSetting(
			string name,
			string displayName,
			string formatString,
			T min,
			T max,
			T step,
			T def)
			: this(name, displayName, SettingCategory.Default, false, formatString, min, max, step, def, false)
		{
		}

		/// <summary>
		/// Keeps the caller's safeMode while fixing advanced to false.
		/// </summary>
		public FloatSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			T min,
			T max,
			T step,
			T def,
			bool safeMode)
			: this(name, displayName, category, false, formatString, min, max, step, def, safeMode)
		{
		}

		public FloatSetting(
			string name,
			string displayName,
			string formatString,
			T min,
			T max,
			T step,
			T def,
			bool safeMode)
			: this(name, displayName, SettingCategory.Default, false, formatString, min, max, step, def, safeMode)
		{
		}

		/// <summary>
		/// The up-down control is typed by T, so each closed type gets its own control options.
		/// </summary>
		protected override SettingControlOptions CreateDefaultSettingControlOptions() => Controls.UpDownSettingControl<T>.CreateSettingControlOptions();
	}

	/// <summary>
	/// Closes the generic form over float. For example, new FloatSetting("Opacity", "Opacity",
	/// "{0}", 0f, 1f, 0.1f, 1f) chains to the full form with the Default category, advanced false
	/// and safeMode false.
	/// </summary>
	public sealed class FloatSetting : FloatSetting<float>
	{
		public FloatSetting(IntervalSettingMetadata<float> metadata) : base(metadata)
		{
		}

		public FloatSetting(
			ISettingValueStorage<float> storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			float min,
			float max,
			float step,
			float def,
			bool safeMode)
			: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
		{
		}

		/// <summary>
		/// Forwards the non-generic storage to the generic base, which performs the cast to
		/// ISettingValueStorage&lt;float&gt;.
		/// </summary>
		public FloatSetting(
			ISettingValueStorage storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			float min,
			float max,
			float step,
			float def,
			bool safeMode)
			: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
		{
		}

		public FloatSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			float min,
			float max,
			float step,
			float def,
			bool safeMode)
			: base(name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
		{
		}

		/// <summary>
		/// Follows the same defaulting pattern as the generic class, ending in the full float form
		/// with safeMode false.
		/// </summary>
		public FloatSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			float min,
			float max,
			float step,
			float def)
			: this(name, displayName, category, advanced, formatString, min, max, step, def, false)
		{
		}

		public FloatSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			float min,
			float max,
			float step,
			float def)
			: this(name, displayName, category, false, formatString, min, max, step, def, false)
		{
		}

		public FloatSetting(
			string name,
			string displayName,
			string formatString,
			float min,
			float max,
			float step,
			float def)
			: this(name, displayName, SettingCategory.Default, false, formatString, min, max, step, def, false)
		{
		}

		public FloatSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			float min,
			float max,
			float step,
			float def,
			bool safeMode)
			: this(name, displayName, category, false, formatString, min, max, step, def, safeMode)
		{
		}

		public FloatSetting(
			string name,
			string displayName,
			string formatString,
			float min,
			float max,
			float step,
			float def,
			bool safeMode)
			: this(name, displayName, SettingCategory.Default, false, formatString, min, max, step, def, safeMode)
		{
		}
	}

	/// <summary>
	/// Closes the generic form over double, with the same overload set and defaults as
	/// FloatSetting.
	/// </summary>
	public sealed class DoubleSetting : FloatSetting<double>
	{
		public DoubleSetting(IntervalSettingMetadata<double> metadata) : base(metadata)
		{
		}

		public DoubleSetting(
			ISettingValueStorage<double> storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			double min,
			double max,
			double step,
			double def,
			bool safeMode)
			: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
		{
		}

		/// <summary>
		/// The generic base casts this storage to ISettingValueStorage&lt;double&gt;, so
		/// float-typed storage is rejected with InvalidCastException.
		/// </summary>
		public DoubleSetting(
			ISettingValueStorage storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			double min,
			double max,
			double step,
			double def,
			bool safeMode)
			: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
		{
		}

		public DoubleSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			double min,
			double max,
			double step,
			double def,
			bool safeMode)
			: base(name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
		{
		}

		public DoubleSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			double min,
			double max,
			double step,
			double def)
			: this(name, displayName, category, advanced, formatString, min, max, step, def, false)
		{
		}

		public DoubleSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			double min,
			double max,
			double step,
			double def)
			: this(name, displayName, category, false, formatString, min, max, step, def, false)
		{
		}

		public DoubleSetting(
			string name,
			string displayName,
			string formatString,
			double min,
			double max,
			double step,
			double def)
			: this(name, displayName, SettingCategory.Default, false, formatString, min, max, step, def, false)
		{
		}

		public DoubleSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			double min,
			double max,
			double step,
			double def,
			bool safeMode)
			: this(name, displayName, category, false, formatString, min, max, step, def, safeMode)
		{
		}

		public DoubleSetting(
			string name,
			string displayName,
			string formatString,
			double min,
			double max,
			double step,
			double def,
			bool safeMode)
			: this(name, displayName, SettingCategory.Default, false, formatString, min, max, step, def, safeMode)
		{
		}
	}
}
