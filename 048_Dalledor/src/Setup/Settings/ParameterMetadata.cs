using Dalledor.Localization;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Metadata class for all settings, its values and parameters.
/// </summary>
public class ParameterMetadata
{
	/// <summary>
	/// Gets or sets parameter name.
	/// </summary>
	public string Name { get; set; }

	/// <summary>
	/// Gets or sets display name source.
	/// </summary>
	public IStringSource DisplayNameSource { get; set; }

	/// <summary>
	/// Gets or sets advanced parameter indicator.
	/// </summary>
	public bool IsAdvanced { get; set; }

	/// <summary>
	/// Gets or sets setting category.
	/// </summary>
	public SettingCategory Category { get; set; }

	/// <summary>
	/// Gets or sets setting description source.
	/// </summary>
	public IStringSource DescriptionSource { get; set; }
}
