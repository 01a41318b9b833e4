/*
 * A setting entry built around a WinForms control type, whose control options come from
 * UserSettingControl of that type.
 */
using Dalledor.Setup.Controls;
using System;
using System.Windows.Forms;

namespace Dalledor.Setup.Settings
{
	public sealed class SimpleBaseParameter<TControl> : BaseParameter where TControl : Control, new()
	{
		public SimpleBaseParameter(ParameterMetadata metadata)
			: base(metadata)
		{
		}

		public SimpleBaseParameter(string name, string displayName, SettingCategory category, bool advanced)
			: base(name, displayName, category, advanced)
		{
		}

		/// <summary>
		/// The shorter overloads use non-advanced and, when no category is given,
		/// SettingCategory.Default.
		/// </summary>
		public SimpleBaseParameter(string name, string displayName, SettingCategory category)
			: this(name, displayName, category, false)
		{
		}

		public SimpleBaseParameter(string name, string displayName)
			: this(name, displayName, SettingCategory.Default, false)
		{
		}

		protected override SettingControlOptions CreateDefaultSettingControlOptions()
		{
			return UserSettingControl<TControl>.CreateSettingControlOptions();
		}

		public override SettingControlOptions SettingControlOptions
		{
			get
			{
				return _settingControlOptions;
			}
			// Options cannot be replaced: assigning always throws NotSupportedException, and the
			// getter only returns the base field.
			set
			{
				throw new NotSupportedException();
			}
		}
	}
}
