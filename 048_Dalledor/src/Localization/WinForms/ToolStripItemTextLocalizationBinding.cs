/*
 * Binds a string id to a tool strip item's Text. Each UpdateValue call writes the current result
 * of GetString into the item, and the fallback is handed to the base class.
 */
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms;

internal sealed class ToolStripItemTextLocalizationBinding : StringLocalizationBinding
{
    public ToolStripItemTextLocalizationBinding(ToolStripItem toolStripItem, string stringId, string? fallback)
        : base(stringId, fallback)
    {
        ToolStripItem = toolStripItem;
    }

    public ToolStripItem ToolStripItem { get; }

    public override void UpdateValue()
    {
        ToolStripItem.Text = GetString();
    }
}
