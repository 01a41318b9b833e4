/*
 * Declares a date-time setting that is bounded by a minimum and a maximum and edited through a
 * date-time picker control. The three constructors that call the interval base with explicit
 * bounds all pass DateTime.MinValue in the step position, because no step parameter is offered.
 * The shorter overloads chain down to them, setting the category to Default, advanced to false and
 * safe mode to false wherever the caller leaves these out.
 */
using System;

namespace Dalledor.Setup.Settings
{
	public sealed class DateTimeSetting : BaseIntervalSetting<DateTime>
	{
		public DateTimeSetting(IntervalSettingMetadata<DateTime> metadata) : base(metadata)
		{
		}

		/// <summary>
		/// This is the storage-backed full form: min and max bound the value, def is the default,
		/// and safeMode is forwarded unchanged to the base.
		/// </summary>
		public DateTimeSetting(
			ISettingValueStorage<DateTime> storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			DateTime min,
			DateTime max,
			DateTime def,
			bool safeMode) 
			: base(storage, name, displayName, category, advanced, formatString, min, max, DateTime.MinValue, def, safeMode)
		{
		}

		/// <summary>
		/// Takes the non-generic storage interface and casts it, so storage whose value type is not
		/// DateTime throws InvalidCastException before the base constructor runs.
		/// </summary>
		public DateTimeSetting(
			ISettingValueStorage storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			DateTime min,
			DateTime max,
			DateTime def,
			bool safeMode) 
			: base((ISettingValueStorage<DateTime>)storage, name, displayName, category, advanced, formatString, min, max, DateTime.MinValue, def, safeMode)
		{
		}

		public DateTimeSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			DateTime min,
			DateTime max,
			DateTime def,
			bool safeMode) 
			: base(name, displayName, category, advanced, formatString, min, max, DateTime.MinValue, def, safeMode)
		{
		}

		/// <summary>
		/// Same as the full form, with safeMode set to false.
		/// </summary>
		public DateTimeSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			DateTime min,
			DateTime max,
			DateTime def)
			: this(name, displayName, category, advanced, formatString, min, max, def, false)
		{
		}

		public DateTimeSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			DateTime min,
			DateTime max,
			DateTime def)
			: this(name, displayName, category, false, formatString, min, max, def, false)
		{
		}

		public DateTimeSetting(
			string name,
			string displayName,
			string formatString,
			DateTime min,
			DateTime max,
			DateTime def)
			: this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, false)
		{
		}

		/// <summary>
		/// Keeps the caller's safeMode but fixes advanced to false.
		/// </summary>
		public DateTimeSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			DateTime min,
			DateTime max,
			DateTime def,
			bool safeMode)
			: this(name, displayName, category, false, formatString, min, max, def, safeMode)
		{
		}

		/// <summary>
		/// The category becomes SettingCategory.Default and advanced is false, while safeMode is
		/// passed through.
		/// </summary>
		public DateTimeSetting(
			string name,
			string displayName,
			string formatString,
			DateTime min,
			DateTime max,
			DateTime def,
			bool safeMode)
			: this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, safeMode)
		{
		}

		protected override SettingControlOptions CreateDefaultSettingControlOptions() => Controls.DateTimePickerSettingControl.CreateSettingControlOptions();
	}
}
