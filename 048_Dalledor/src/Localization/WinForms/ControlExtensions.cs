/*
 * Localizes a Windows Forms control: Localize offers the control to a fixed, ordered chain of
 * localizers and stops at the first one whose result reports completion, using the root scope when
 * none is given.
 */
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
    public static class ControlExtensions
    {
        private static bool TryLocalize(LocalizationScope scope, Control control)
        {
            bool isCompleted = false;

            foreach (IControlLocalizer localizer in Localizers)
            {
                if (localizer.TryLocalize(scope, control).IsCompleted)
                {
                    isCompleted = true;
                    break;
                }
            }

            return isCompleted;
        }

        public static void Localize(this Control control, LocalizationScope? scope = null)
        {
            TryLocalize(scope ?? LocalizationScope.Root, control);
        }

        /// <summary>
        /// ControlLocalizer accepts every control, so it sits last as the catch-all, and the
        /// narrower localizers must come before it.
        /// </summary>
        private static readonly IControlLocalizer[] Localizers = new IControlLocalizer[]
        {
            ToolStripLocalizer.Instance,
            ListViewLocalizer.Instance,
            TextBoxLocalizer.Instance,
            ControlLocalizer.Instance
        };
    }
}
