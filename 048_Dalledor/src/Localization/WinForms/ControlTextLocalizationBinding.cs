/*
 * Keeps a control's Text in step with the current locale; UpdateValue overwrites Text with the
 * string looked up for this binding's id and fallback.
 */
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
    internal sealed class ControlTextLocalizationBinding : StringLocalizationBinding
    {
        public ControlTextLocalizationBinding(Control control, string stringId, string fallback)
            : base(stringId, fallback)
        {
            Control = control;
        }

        public Control Control { get; }

        public override void UpdateValue()
        {
            Control.Text = GetString();
        }
    }
}
