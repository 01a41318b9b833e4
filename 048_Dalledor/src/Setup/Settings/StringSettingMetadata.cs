using System;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Metadata class for string settings.
/// </summary>
public class StringSettingMetadata : SettingMetadata<string>
{
	/// <summary>
	/// Gets or sets string validation predicate.
	/// </summary>
	public Predicate<string> ValidateValue { get; set; }
}
