/*
 * Keeps one render context in step with the native handle of a WinForms control, and tracks the
 * control's device DPI. The constructor subscribes to the control's handle, dispose and DPI events
 * and starts with NullRenderContext.Instance. A real context is built through the factory when the
 * handle is created or the factory is set. It is replaced by the null context when the handle is
 * destroyed, the control is disposed or Detach runs. Each replacement raises
 * RenderContextChanging, disposes the old context if it is disposable, and raises
 * RenderContextChanged.
 */
using System;
using System.Windows.Forms;
using Dalledor;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Заведует жизненным циклом IWidgetRenderContext и связанным с ним ресурсов.
    /// </summary>
    public class WidgetHost
    {

        private IWidgetRenderContextFactory _renderContextFactory;
        private IWidgetRenderContext _renderContext;
        /// <summary>
        /// Read from the control once at construction, then updated only by the DPI event handlers.
        /// </summary>
        private int _deviceDpi;

        public event EventHandler RenderContextChanging;
        public event EventHandler RenderContextChanged;
        public event EventHandler DeviceDpiChanged;

        /// <summary>
        /// Вызывает событие RenderContextChanging.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        private void OnRenderContextChanging(EventArgs e)
        {
            RenderContextChanging?.Invoke(this, e);
        }
        /// <summary>
        /// Вызывает событие RenderContextChanged.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        private void OnRenderContextChanged(EventArgs e)
        {
            RenderContextChanged?.Invoke(this, e);
        }
        /// <summary>
        /// Вызывает событие DeviceDpiChanged.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        private void OnDeviceDpiChanged(EventArgs e)
        {
            DeviceDpiChanged?.Invoke(this, e);
        }

        /// <summary>
        /// No context is created here, even if the handle already exists; one appears once
        /// RenderContextFactory is assigned or the handle is created again.
        /// </summary>
        public WidgetHost(Control control)
        {
            Verify.Argument.IsNotNull(control, "control");

            Control = control;
            Control.Disposed += OnControlDisposed;
            Control.HandleCreated += OnControlHandleCreated;
            Control.HandleDestroyed += OnControlHandleDestroyed;
            // A form reports the new DPI in DpiChanged's arguments; any other control uses
            // DpiChangedAfterParent, after which DeviceDpi is read.
            Form form = control as Form;
            if (form != null)
            {
                form.DpiChanged += OnFormDpiChanged;
            }
            else
            {
                control.DpiChangedAfterParent += OnControlDpiChangedAfterParent;
            }
            _deviceDpi = control.DeviceDpi;
            _renderContext = NullRenderContext.Instance;
        }

        /// <summary>
        /// Возвращает контрол, к которому подключен хост.
        /// </summary>
        [NotNull]
        public Control Control { get; }
        /// <summary>
        /// Возвращает или задает текущий DPI устройства контрола.
        /// </summary>
        public int DeviceDpi
        {
            get
            {
                return _deviceDpi;
            }
            private set
            {
                // DeviceDpiChanged fires only on a real change.
                if (_deviceDpi != value)
                {
                    _deviceDpi = value;
                    OnDeviceDpiChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Возвращает контекст для рендеринга виджетов.
        /// </summary>
        public IWidgetRenderContext RenderContext
        {
            get
            {
                return _renderContext;
            }
            private set
            {
                if (_renderContext != value)
                {
                    // Changing is raised while the old context is still current. The field is
                    // switched before the old context is disposed, and Changed comes last. Setting
                    // the null context again does nothing.
                    OnRenderContextChanging(EventArgs.Empty);
                    IDisposable oldContext = _renderContext as IDisposable;
                    _renderContext = value;
                    oldContext?.Dispose();
                    OnRenderContextChanged(EventArgs.Empty);
                }
            }
        }

        internal IWidgetRenderContextFactory RenderContextFactory
        {
            get { return _renderContextFactory; }
            set
            {
                // A new factory rebuilds the context at once, or falls back to the null context
                // when the factory is null or the handle is not usable.
                if (_renderContextFactory != value)
                {
                    _renderContextFactory = value;
                    UpdateRenderContext();
                }
            }
        }

        /// <summary>
        /// Освобождает ресурсы, использующиеся хостом.
        /// </summary>
        internal void Detach()
        {
            // Undoes every subscription made by the constructor, choosing the DPI event by the
            // same Form check, then disposes the context by switching to the null one.
            Control.Disposed -= OnControlDisposed;
            Control.HandleCreated -= OnControlHandleCreated;
            Control.HandleDestroyed -= OnControlHandleDestroyed;

            Form form = Control as Form;
            if (form != null)
            {
                form.DpiChanged -= OnFormDpiChanged;
            }
            else
            {
                Control.DpiChangedAfterParent -= OnControlDpiChangedAfterParent;
            }
            RenderContext = NullRenderContext.Instance;
        }

        private void UpdateRenderContext()
        {
            // A context is created only for a live, created handle, also the new handle of a
            // recreation (RecreatingHandle is still true while HandleCreated fires); otherwise the
            // null context stands in.
            bool canCreate = !Control.Disposing
                && !Control.IsDisposed
                && Control.IsHandleCreated
                && RenderContextFactory != null;
            // A newly created context replaces the current one, and the setter disposes the
            // replaced one if it is disposable.
            RenderContext = canCreate ? RenderContextFactory.Create(Control) : NullRenderContext.Instance;
        }

        private void OnControlHandleDestroyed(object sender, EventArgs e)
        {
            RenderContext = NullRenderContext.Instance;
        }
        private void OnControlHandleCreated(object sender, EventArgs e)
        {
            UpdateRenderContext();
        }
        private void OnControlDisposed(object sender, EventArgs e)
        {
            // Disposing the control detaches the host, so the control's events no longer call into
            // it and the context is released.
            Detach();
        }
        private void OnControlDpiChangedAfterParent(object sender, EventArgs e)
        {
            DeviceDpi = Control.DeviceDpi;
        }
        private void OnFormDpiChanged(object sender, DpiChangedEventArgs e)
        {
            // The new DPI comes from the event arguments.
            DeviceDpi = e.DeviceDpiNew;
        }

    }
}
