/*
 * Builds a BaseSettingControl for a named parameter using the given control options.
 */
using Dalledor.Setup.Controls;

namespace Dalledor.Setup.Settings
{
	public interface ISettingControlProvider
	{
		BaseSettingControl CreateSettingControl(INamedParameter parameter, SettingControlOptions options);
	}
}
