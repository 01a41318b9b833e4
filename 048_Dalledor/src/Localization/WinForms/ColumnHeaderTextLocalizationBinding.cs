/*
 * Keeps a ListView column header's text in step with the current locale; each UpdateValue call
 * overwrites ColumnHeader.Text with the string looked up for this binding's id and fallback.
 */
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
    internal sealed class ColumnHeaderTextLocalizationBinding : StringLocalizationBinding
    {
        public ColumnHeaderTextLocalizationBinding(ColumnHeader columnHeader, string stringId, string fallback)
            : base(stringId, fallback)
        {
            Verify.Argument.IsNotNull(columnHeader, nameof(columnHeader));

            ColumnHeader = columnHeader;
        }

        public ColumnHeader ColumnHeader { get; }

        public override void UpdateValue()
        {
            ColumnHeader.Text = GetString();
        }
    }
}
