/*
 * Lets a single tool strip item be localized directly, using the root scope when no scope is
 * given.
 */
#nullable enable

using System.Windows.Forms;

namespace Dalledor.Localization.WinForms;

public static class ToolStripItemExtensions
{
    public static void Localize(this ToolStripItem item, LocalizationScope? scope = null)
    {
        ToolStripLocalizer.LocalizeItem(scope ?? LocalizationScope.Root, item);
    }
}
