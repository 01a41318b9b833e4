/*
 * Base contract shared by settings and actions: name, display text, description, category,
 * advanced flag, control options and control creation.
 */
using Dalledor.Setup.Controls;

namespace Dalledor.Setup.Settings
{
	public interface INamedParameter
	{
		string Name { get; }
		string DisplayName { get; }
		string Description { get; }
		SettingCategory Category { get; }
		bool Advanced { get; }
		SettingControlOptions SettingControlOptions { get; set; }

		BaseSettingControl CreateSettingControl();
	}
}
