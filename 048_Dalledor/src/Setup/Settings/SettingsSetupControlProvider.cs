using Dalledor.Verify;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Provides a type to a class that is used to show setting classes.
/// </summary>
public sealed class SettingsSetupControlProvider : ISetupControlProvider
{
	/// <summary>
	/// Initializes a settings control with a specified object.
	/// </summary>
	/// <param name="obj">The object that contains settings to be shown.</param>
	/// <returns>The <see cref="ISetupControl"/> object initialized to the specified object.</returns>
	/// <exception cref="ArgumentNullException"><paramref name="obj"/> is a null reference.</exception>
	public ISetupControl CreateControl(object obj)
	{
		Argument.IsNotNull(obj, nameof(obj));
		// Settings are collected from obj through SettingAttribute, and every call builds a new
		// control around them.
		var settings = SettingAttribute.GetSettings(obj);
		return new SettingsSetupControl(settings);
	}
}
