/*
 * A TimeSpan setting whose bounds, step, safe mode and validation all sit in BaseIntervalSetting
 * of TimeSpan. This class only adds constructor overloads that fill in defaults and picks
 * TimeSpanSettingControl as its editor.
 */
using Dalledor.Setup.Controls;
using Dalledor.Storage;
using System;
using System.Windows.Forms;
using static Dalledor.Verify.Argument;

namespace Dalledor.Setup.Settings
{
	public sealed class TimeSpanSetting : BaseIntervalSetting<TimeSpan>
	{
		public TimeSpanSetting(IntervalSettingMetadata<TimeSpan> metadata)
			: base(metadata)
		{
		}

		public TimeSpanSetting(
			ISettingValueStorage<TimeSpan> storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			TimeSpan min,
			TimeSpan max,
			TimeSpan step,
			TimeSpan def,
			bool safeMode)
			: base(
				  storage,
				  name,
				  displayName,
				  category,
				  advanced,
				  formatString,
				  min,
				  max,
				  step,
				  def,
				  safeMode)
		{
		}

		/// <summary>
		/// Casts the untyped storage and chains to the typed-storage constructor. Storage that does
		/// not implement the TimeSpan-typed interface throws InvalidCastException.
		/// </summary>
		public TimeSpanSetting(
			ISettingValueStorage storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			TimeSpan min,
			TimeSpan max,
			TimeSpan step,
			TimeSpan def,
			bool safeMode)
			: this(
				  (ISettingValueStorage<TimeSpan>)storage,
				  name,
				  displayName,
				  category,
				  advanced,
				  formatString,
				  min,
				  max,
				  step,
				  def,
				  safeMode)
		{
		}

		/// <summary>
		/// Takes no storage argument, and every other value goes to the base constructor unchanged.
		/// </summary>
		public TimeSpanSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			TimeSpan min,
			TimeSpan max,
			TimeSpan step,
			TimeSpan def,
			bool safeMode)
			: base(
				  name,
				  displayName,
				  category,
				  advanced,
				  formatString,
				  min,
				  max,
				  step,
				  def,
				  safeMode)
		{
		}

		/// <summary>
		/// The default step is new TimeSpan(0, 0, 0, 0, 1): zero days, hours, minutes and seconds,
		/// plus one millisecond.
		/// </summary>
		public TimeSpanSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			TimeSpan min,
			TimeSpan max,
			TimeSpan def,
			bool safeMode)
			: this(
				  name,
				  displayName,
				  category,
				  advanced,
				  formatString,
				  min,
				  max,
				  new TimeSpan(0, 0, 0, 0, 1),
				  def,
				  safeMode)
		{
		}

		/// <summary>
		/// Safe mode is off.
		/// </summary>
		public TimeSpanSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			TimeSpan min,
			TimeSpan max,
			TimeSpan def)
			: this(
				  name,
				  displayName,
				  category,
				  advanced,
				  formatString,
				  min,
				  max,
				  def,
				  false)
		{
		}

		public TimeSpanSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			TimeSpan min,
			TimeSpan max,
			TimeSpan def)
			: this(
				  name,
				  displayName,
				  category,
				  false,
				  formatString,
				  min,
				  max,
				  def,
				  false)
		{
		}

		/// <summary>
		/// Uses SettingCategory.Default, non-advanced, with safe mode off.
		/// </summary>
		public TimeSpanSetting(
			string name,
			string displayName,
			string formatString,
			TimeSpan min,
			TimeSpan max,
			TimeSpan def)
			: this(
				  name,
				  displayName,
				  SettingCategory.Default,
				  false,
				  formatString,
				  min,
				  max,
				  def,
				  false)
		{
		}

		public TimeSpanSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			TimeSpan min,
			TimeSpan max,
			TimeSpan def,
			bool safeMode)
			: this(
				  name,
				  displayName,
				  category,
				  false,
				  formatString,
				  min,
				  max,
				  def,
				  safeMode)
		{
		}

		/// <summary>
		/// Default category and non-advanced, but keeps the caller's safe-mode choice.
		/// </summary>
		public TimeSpanSetting(
			string name,
			string displayName,
			string formatString,
			TimeSpan min,
			TimeSpan max,
			TimeSpan def,
			bool safeMode)
			: this(
				  name,
				  displayName,
				  SettingCategory.Default,
				  false,
				  formatString,
				  min,
				  max,
				  def,
				  safeMode)
		{
		}

		protected override SettingControlOptions CreateDefaultSettingControlOptions()
		{
			return TimeSpanSettingControl.CreateSettingControlOptions();
		}
	}
}
