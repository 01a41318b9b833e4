/*
 * Keeps a TextBox's placeholder text in step with the current locale; each UpdateValue overwrites
 * PlaceholderText with the string looked up for this id and fallback.
 */
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
    internal sealed class TextBoxPlaceholderTextLocalizationBinding : StringLocalizationBinding
    {
        public TextBoxPlaceholderTextLocalizationBinding(TextBox textBox, string stringId, string fallback) : base(stringId, fallback)
        {
            TextBox = textBox;
        }

        public TextBox TextBox { get; }

        public override void UpdateValue()
        {
            TextBox.PlaceholderText = GetString();
        }
    }
}
