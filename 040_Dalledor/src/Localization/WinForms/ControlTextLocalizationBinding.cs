/*
 * Binds a control's Text to a localized string, written back each time UpdateValue runs.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
	internal sealed class ControlTextLocalizationBinding : StringLocalizationBinding
	{
		public ControlTextLocalizationBinding(Control control, string stringId, string fallback) : base(stringId, fallback)
		{
			Control = control;
		}

		public Control Control
		{
			get;
		}

		public override void UpdateValue()
		{
			Control.Text = GetString();
		}
	}
}
