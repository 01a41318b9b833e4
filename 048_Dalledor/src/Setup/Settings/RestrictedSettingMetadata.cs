using System.Collections.Generic;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Metadata class for restricted settings.
/// </summary>
/// <typeparam name="T">
/// Value data type.
/// </typeparam>
public class RestrictedSettingMetadata<T> : SettingMetadata<T>
{
	/// <summary>
	/// Gets or sets the valid list of values.
	/// </summary>
	public IEnumerable<T> ValidValues { get; set; }
}
