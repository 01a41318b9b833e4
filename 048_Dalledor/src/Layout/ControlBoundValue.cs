/*
 * Binds a scalable value to a control, so each read of Value is scaled to that control's current
 * DeviceDpi.
 */
using System.Windows.Forms;

namespace Dalledor.Layout;

internal sealed class ControlBoundValue<T> : DpiBoundValue<T>
{
    public ControlBoundValue(Control control, IScalable<T> scalableValue)
        : base(scalableValue)
    {
        Verify.Argument.IsNotNull(control, nameof(control));
        Control = control;
    }

    private Control Control { get; }

    protected override int Dpi => Control.DeviceDpi;
}
