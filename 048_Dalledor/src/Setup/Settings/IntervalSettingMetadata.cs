namespace Dalledor.Setup.Settings;

/// <summary>
/// Metadata class for interval-valued settings.
/// </summary>
/// <typeparam name="T">
/// Value data type.
/// </typeparam>
public class IntervalSettingMetadata<T> : SettingMetadata<T>
{
	/// <summary>
	/// Gets or sets minimum value.
	/// </summary>
	public T MinimumValue { get; set; }

	/// <summary>
	/// Gets or sets maximum value.
	/// </summary>
	public T MaximumValue { get; set; }

	/// <summary>
	/// Gets or sets step value.
	/// </summary>
	public T Step { get; set; }

	/// <summary>
	/// Gets or sets safe mode indicator.
	/// </summary>
	public bool SafeMode { get; set; }
}
