/*
 * Binds a ListView column header's Text to a localized string, so each UpdateValue call rewrites
 * the header from the current locale, using the stored fallback.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
	internal sealed class ColumnHeaderTextLocalizationBinding : StringLocalizationBinding
	{
		public ColumnHeaderTextLocalizationBinding(ColumnHeader columnHeader, string stringId, string fallback) :
			base(stringId, fallback)
		{
			Verify.Argument.IsNotNull(columnHeader, nameof(columnHeader));

			ColumnHeader = columnHeader;
		}

		public ColumnHeader ColumnHeader
		{
			get;
		}

		public override void UpdateValue()
		{
			ColumnHeader.Text = GetString();
		}
	}
}
