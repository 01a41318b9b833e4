/*
 * TimeSpan setting that leaves bounds, step, safe mode, validation and persistence to
 * BaseIntervalSetting. It adds only constructor overloads with defaults and the choice of the
 * TimeSpan editing control. Every overload chains down to one of the two base constructors.
 */
using System;

using Dalledor.Setup.Controls;
using Dalledor.Storage;

namespace Dalledor.Setup.Settings
{
	public sealed class TimeSpanSetting : BaseIntervalSetting<TimeSpan>
	{
		public TimeSpanSetting(IntervalSettingMetadata<TimeSpan> metadata) : base(metadata)
		{
		}
		public TimeSpanSetting(ISettingValueStorage<TimeSpan> storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, TimeSpan min, TimeSpan max, TimeSpan step, TimeSpan def, bool safeMode)
			: base(storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
		{

		}
		/// <summary>
		/// An explicit interface cast. A storage that does not implement
		/// ISettingValueStorage&lt;TimeSpan&gt; throws InvalidCastException during construction.
		/// </summary>
		public TimeSpanSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, TimeSpan min, TimeSpan max, TimeSpan step, TimeSpan def, bool safeMode)
			: this((ISettingValueStorage<TimeSpan>)storage, name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
		{

		}
		public TimeSpanSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, TimeSpan min, TimeSpan max, TimeSpan step, TimeSpan def, bool safeMode)
			: base(name, displayName, category, advanced, formatString, min, max, step, def, safeMode)
		{

		}
		/// <summary>
		/// The default step is one millisecond, because the five arguments are days, hours,
		/// minutes, seconds and milliseconds.
		/// </summary>
		public TimeSpanSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, TimeSpan min, TimeSpan max, TimeSpan def, bool safeMode)
			: this(name, displayName, category, advanced, formatString, min, max, new TimeSpan(0, 0, 0, 0, 1), def, safeMode)
		{

		}
		/// <summary>
		/// Overloads without a safe-mode argument pass false.
		/// </summary>
		public TimeSpanSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, TimeSpan min, TimeSpan max, TimeSpan def)
			: this(name, displayName, category, advanced, formatString, min, max, def, false)
		{

		}
		/// <summary>
		/// Overloads without an advanced argument pass false.
		/// </summary>
		public TimeSpanSetting(string name, string displayName, SettingCategory category, string formatString, TimeSpan min, TimeSpan max, TimeSpan def)
			: this(name, displayName, category, false, formatString, min, max, def, false)
		{

		}
		/// <summary>
		/// Overloads without a category use SettingCategory.Default.
		/// </summary>
		public TimeSpanSetting(string name, string displayName, string formatString, TimeSpan min, TimeSpan max, TimeSpan def)
			: this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, false)
		{

		}
		public TimeSpanSetting(string name, string displayName, SettingCategory category, string formatString, TimeSpan min, TimeSpan max, TimeSpan def, bool safeMode)
			: this(name, displayName, category, false, formatString, min, max, def, safeMode)
		{

		}
		public TimeSpanSetting(string name, string displayName, string formatString, TimeSpan min, TimeSpan max, TimeSpan def, bool safeMode)
			: this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, safeMode)
		{

		}
		protected override SettingControlOptions CreateDefaultSettingControlOptions()
		{
			// The control options come from TimeSpanSettingControl rather than from the base
			// class.
			return TimeSpanSettingControl.CreateSettingControlOptions();
		}
	}
}
