/*
 * A concrete generic setting that accepts any value and shows it with a label control. Its
 * constructors pass straight to BaseSetting<T>: one takes an explicit value storage, one has no
 * storage, and one takes metadata.
 */
using Dalledor;
using Dalledor.Verify;
using Dalledor.Setup.Settings;
using Dalledor.Setup.Controls;
using Dalledor.Setup;

namespace Recar2
{
	public sealed class Setting<T> : BaseSetting<T>
	{
		public Setting(
			ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced, T def) :
			base(storage, name, displayName, category, advanced, def)
		{
		}

		public Setting(
			string name, string displayName, SettingCategory category, bool advanced, T def) :
			base(name, displayName, category, advanced, def)
		{
		}

		public Setting(SettingMetadata<T> metadata) :
			base(metadata)
		{
		}

		protected override SettingControlOptions CreateDefaultSettingControlOptions()
		{
			return LabelSettingControl<T>.CreateSettingControlOptions();
		}

		public override bool ValidateValue(T value)
		{
			return true;
		}
	}
}
