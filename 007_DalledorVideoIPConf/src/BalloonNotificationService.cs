using System;
using System.Windows.Forms;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Tells the user what is wrong with an input: a balloon over the control, with a title and a
    /// message, and the control gets the focus. One balloon shows at a time.
    /// </summary>
    internal sealed class BalloonNotificationService : IDisposable
    {
        private const int Duration = 5000;

        private readonly ToolTip _toolTip = new ToolTip { IsBalloon = true };

        public void NotifyInputError(Control control, ToolTipIcon icon, string title, string message)
        {
            Verify.Argument.IsNotNull(control, nameof(control));

            _toolTip.Hide(control);
            _toolTip.ToolTipIcon = icon;
            _toolTip.ToolTipTitle = title ?? string.Empty;
            control.Focus();
            // Shown twice: a balloon shown once on a control that never had a tooltip appears at the
            // wrong place in WinForms.
            _toolTip.Show(string.Empty, control, 0);
            _toolTip.Show(message ?? string.Empty, control, control.Width / 2, control.Height / 2, Duration);
        }

        public void Dispose()
        {
            _toolTip.Dispose();
        }
    }
}
