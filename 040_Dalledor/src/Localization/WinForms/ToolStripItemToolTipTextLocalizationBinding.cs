/*
 * Binds a tool strip item's ToolTipText to a localized string, separately from its Text binding,
 * so an item can localize both properties independently.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
	internal sealed class ToolStripItemToolTipTextLocalizationBinding : StringLocalizationBinding
	{
		public ToolStripItemToolTipTextLocalizationBinding(ToolStripItem toolStripItem, string stringId, string fallback) :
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
			ToolStripItem.ToolTipText = GetString();
		}
	}
}
