/*
 * Widget behavior that follows the WinForms control hosting its widget. Attaching to a widget
 * subscribes to HostChanged and takes the host's control when it is a TControl. Every change of
 * Control runs Detach on the old control and Attach on the new one, so subclasses can hook control
 * events there. Detaching from the widget clears Control, which detaches from the control first.
 */
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    public abstract class HostedWidgetBehavior<TWidget, TControl> : WidgetBehavior<TWidget>
        where TWidget : Widget
        where TControl : Control
    {
        TControl _control;

        protected HostedWidgetBehavior()
        {
        }

        [CanBeNull]
        protected TControl Control
        {
            get
            {
                return _control;
            }
            private set
            {
                // Assigning the same control again does not re-run the hooks.
                if (_control != value)
                {
                    if (_control != null)
                    {
                        Detach(_control);
                    }

                    _control = value;

                    if (_control != null)
                    {
                        Attach(_control);
                    }
                }
            }
        }

        void OnWidgetHostChanged(object sender, System.EventArgs e)
        {
            // A missing host, or a host control of another type, yields null, which detaches from
            // the previous control.
            Control = Widget?.Host?.Control as TControl;
        }

        protected override void Attach(TWidget widget)
        {
            widget.HostChanged += OnWidgetHostChanged;
            // The control is attached before base.Attach runs.
            Control = widget.Host?.Control as TControl;

            base.Attach(widget);
        }

        protected override void Detach(TWidget widget)
        {
            widget.HostChanged -= OnWidgetHostChanged;
            Control = default;

            base.Detach(widget);
        }

        protected virtual void Attach(TControl control)
        {
        }

        protected virtual void Detach(TControl control)
        {
        }
    }
}
