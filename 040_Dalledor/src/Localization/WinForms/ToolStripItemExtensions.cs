/*
 * Localizes a tool strip item and its drop-down items, defaulting to the root scope.
 */
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
	public static class ToolStripItemExtensions
	{
		public static void Localize(this ToolStripItem item, LocalizationScope scope = null)
		{
			ToolStripLocalizer.LocalizeItem(scope ?? LocalizationScope.Root, item);
		}
	}
}
