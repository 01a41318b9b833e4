namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Provides easy way of specifying storage key within configuration.
	/// </summary>
	public interface ISettingNameProvider
	{
		/// <summary>
		/// Name of the key used to store the setting in configuration.
		/// </summary>
		string SettingName { get; }
	}
}
