/*
 * Localizes a control tree by trying each localizer in order until one reports completion, with a
 * null scope replaced by the root scope.
 */
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
	public static class ControlExtensions
	{
		/// <summary>
		/// Order matters: ControlLocalizer accepts every control, so the ToolStrip and ListView
		/// localizers must come before it.
		/// </summary>
		static readonly IControlLocalizer[] Localizers =
		{
			ToolStripLocalizer.Instance,
			ListViewLocalizer.Instance,
			ControlLocalizer.Instance,
		};

		static bool TryLocalize(LocalizationScope scope, Control control)
		{
			bool isCompleted = false;

			foreach (IControlLocalizer localizer in Localizers)
			{
				LocalizationResult localizationResult = localizer.TryLocalize(scope, control);
				if (localizationResult.IsCompleted)
				{
					isCompleted = true;
					break;
				}
			}

			return isCompleted;
		}

		public static void Localize(this Control control, LocalizationScope scope = null)
		{
			TryLocalize(scope ?? LocalizationScope.Root, control);
		}
	}
}
