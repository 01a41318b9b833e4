/*
 * Invalidates a widget from any thread. On the host control's UI thread it calls Widget.Invalidate
 * directly; otherwise it posts a cached delegate with BeginInvoke, and that delegate repeats the
 * host checks before invalidating. Nothing happens while the widget has no host control or the
 * host is disposed.
 */
using System;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Обеспечивает расширенные методы инвалидации виджетов.
    /// </summary>
    public sealed class WidgetInvalidateHelper
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="WidgetInvalidateHelper"/>.
        /// </summary>
        /// <param name="widget">Виджет.</param>
        public WidgetInvalidateHelper(Widget widget)
        {
            Verify.Argument.IsNotNull(widget, nameof(widget));

            Widget = widget;
            // The delegate is created once and reused for every posted call.
            _method = new MethodInvoker(InvalidateSync);
        }
        private readonly MethodInvoker _method;
        private Widget Widget { get; }
        private void InvalidateSync()
        {
            var control = Widget.HostControl;

            // Checked again because the posted call runs later, and by then the control may have
            // been disposed.
            if (control != null && !control.IsDisposed)
            {
                Widget.Invalidate();
            }
        }
        /// <summary>
        /// Инвалидирует текущий виджет.
        /// </summary>
        public void Invalidate()
        {
            var control = Widget.HostControl;
            
            if (control != null && !control.IsDisposed)
            {
                if (control.InvokeRequired)
                {
                    // The control can be disposed between the IsDisposed check and BeginInvoke.
                    // That exception is swallowed, so the request is simply dropped.
                    try
                    {
                        control.BeginInvoke(_method);
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
                else
                {
                    Widget.Invalidate();
                }
            }
        }
    }
}
