namespace Dalledor.Setup.Settings;

/// <summary>
/// Metadata class for settings.
/// </summary>
public class SettingMetadata<T> : ParameterMetadata
{
	/// <summary>
	/// Gets or sets value storage.
	/// </summary>
	public ISettingValueStorage<T> ValueStorage { get; set; }

	/// <summary>
	/// Gets or sets default value.
	/// </summary>
	public T DefaultValue { get; set; }

	/// <summary>
	/// Gets or sets format string.
	/// </summary>
	public string FormatString { get; set; }
}
