/*
 * Base for factories that build a render context of type T for a Windows Forms control. Both the
 * typed Create and the untyped interface Create reject a null or disposed control before passing
 * it to the subclass's CreateCore. CreateCore therefore always receives a non-null control that
 * was not disposed at the check.
 */
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    public abstract class WidgetRenderContextFactory<T> : IWidgetRenderContextFactory<T>, IWidgetRenderContextFactory where T : IWidgetRenderContext
    {
        public T Create(Control control)
        {
            Verify.Argument.IsNotNull(control, nameof(control));
            Verify.Argument.IsFalse(control.IsDisposed, "Specified control is disposed.");
            return CreateCore(control);
        }
        IWidgetRenderContext IWidgetRenderContextFactory.Create(Control control)
        {
            Verify.Argument.IsNotNull(control, nameof(control));
            Verify.Argument.IsFalse(control.IsDisposed, "Specified control is disposed.");
            return CreateCore(control);
        }
        protected abstract T CreateCore(Control control);
    }
}
