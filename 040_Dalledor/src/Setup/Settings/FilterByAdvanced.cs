/*
 * Setting filter that passes or rejects a parameter only by its Advanced flag, with one switch for
 * advanced parameters and one for all others.
 */
namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Фильтрует параметры, относящиеся/не относящиеся к списку дополнительных параметров.
	/// </summary>
	public sealed class FilterByAdvanced : ISettingFilter
	{
		public FilterByAdvanced(bool allowNonAdvanced, bool allowAdvanced)
		{
			AllowAdvanced = allowAdvanced;
			AllowNonAdvanced = allowNonAdvanced;
		}
		public FilterByAdvanced(bool allowAdvanced)
		{
			AllowAdvanced = allowAdvanced;
			AllowNonAdvanced = true;
		}
		/// <summary>
		/// The default lets through only non-advanced parameters.
		/// </summary>
		public FilterByAdvanced()
		{
			AllowAdvanced = false;
			AllowNonAdvanced = true;
		}
		public bool AllowAdvanced { get; }
		public bool AllowNonAdvanced { get; }
		public bool Filter(INamedParameter setting)
		{
			Verify.Argument.IsNotNull(setting, nameof(setting));

			// Example: with allowNonAdvanced false and allowAdvanced true, only advanced
			// parameters pass.
			return setting.Advanced ? AllowAdvanced : AllowNonAdvanced;
		}
	}
}
