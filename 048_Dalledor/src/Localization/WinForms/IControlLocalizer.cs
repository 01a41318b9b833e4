using System.Windows.Forms;

namespace Dalledor.Localization.WinForms;

/// <summary>
/// Localizes a control within a scope. The result reports whether this localizer handled it.
/// </summary>
interface IControlLocalizer
{
	/// <summary>
	/// Tries to localize control if it can.
	/// </summary>
	/// <param name="scope">Localization scope.</param>
	/// <param name="control">Control.</param>
	LocalizationResult TryLocalize(LocalizationScope scope, Control control);
}
