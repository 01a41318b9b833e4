/*
 * Binds a tool strip item's Text to a localized string; each UpdateValue call writes the current
 * locale's result for the id and fallback to the item.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
	internal sealed class ToolStripItemTextLocalizationBinding : StringLocalizationBinding
	{
		public ToolStripItemTextLocalizationBinding(ToolStripItem toolStripItem, string stringId, string fallback) :
			base(stringId, fallback)
		{
			ToolStripItem = toolStripItem;
		}

		public ToolStripItem ToolStripItem
		{
			get;
		}

		public override void UpdateValue()
		{
			ToolStripItem.Text = GetString();
		}
	}
}
