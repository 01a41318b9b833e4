using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Touch;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Represents a <see cref="WidgetAdapter"/> for a container control.
    /// </summary>
    public class ControlWidgetAdapter : WidgetAdapter, IDisposable
    {
        #region Members

        private readonly WidgetHost _host;
        private PointerHelper _pointerHelper;
        private WidgetRenderContextType _renderContextType;
        private IWidgetRenderContextFactory<OpenGLRenderContext> _openGLFactory;
        private IWidgetRenderContextFactory<GdiPlusRenderContext> _gdiPlusFactory;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlWidgetAdapter" /> class.
        /// </summary>
        /// <param name="control">The control to adapt to.</param>
        /// <param name="enableTouchSupport">Whether to enable touch support.</param>
        public ControlWidgetAdapter(Control control, Boolean enableTouchSupport = false)
        {
            // Event handlers are attached before the host and render context exist, so no mouse
            // input may arrive before construction has finished.
            Verify.Argument.IsNotNull(control, "control");

            Control = control;
            Control.MouseMove += OnControlMouseMove;
            Control.MouseDown += OnControlMouseDown;
            Control.MouseUp += OnControlMouseUp;
            Control.MouseLeave += OnControlMouseLeave;
            Control.MouseWheel += OnControlMouseWheel;
            Control.SizeChanged += OnControlSizeChanged;
            Control.MouseDoubleClick += OnControlMouseDoubleClick;

            EnableTouchSupport = enableTouchSupport;

            _host = new WidgetHost(control);
            // The field starts as its default value; if that default is GdiPlus, the setter skips
            // and no context is created.
            RenderContextType = WidgetRenderContextType.GdiPlus;
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        public Control Control { get; }

        #region Properties

        /// <summary>
        /// Gets or sets whether pointer (touch) input is taken from the control's window.
        /// </summary>
        public Boolean EnableTouchSupport
        {
            get { return _pointerHelper != null; }
            set
            {
                if (value && _pointerHelper == null)
                {
                    _pointerHelper = new PointerHelper();
                    // Reading Control.Handle forces the window handle to be created if it does not
                    // exist yet.
                    _pointerHelper.AssignHandle(Control.Handle);

                    _pointerHelper.PointerDown += OnControlPointerDown;
                    _pointerHelper.PointerUp += OnControlPointerUp;
                    _pointerHelper.PointerUpdate += OnControlPointerUpdate;
                }
                else if (!value && _pointerHelper != null)
                {
                    // The native window handle is released before the handlers are removed, so no
                    // more pointer messages are routed to this object.
                    _pointerHelper.ReleaseHandle();
                    _pointerHelper.PointerDown -= OnControlPointerDown;
                    _pointerHelper.PointerUp -= OnControlPointerUp;
                    _pointerHelper.PointerUpdate -= OnControlPointerUpdate;
                    _pointerHelper = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the active render context.
        /// </summary>
        private IWidgetRenderContext ActiveRenderContext
        {
            get { return _host.RenderContext; }
            set
            {
                // Swapping order: unhook the old context, store the new one, and only then dispose
                // the old one, so the host never refers to a disposed context.
                if (!ReferenceEquals(_host.RenderContext, value))
                {
                    if (_host.RenderContext != null)
                    {
                        _host.RenderContext.Render -= OnRenderContextRender;
                    }

                    // NullRenderContext is not IDisposable, so the shared instance is never
                    // disposed here.
                    var _ = _host.RenderContext as IDisposable;
                    _host.RenderContext = value;
                    _?.Dispose();

                    if (_host.RenderContext != null)
                    {
                        _host.RenderContext.Render += OnRenderContextRender;
                        // A full repaint is requested because the new context has not drawn
                        // anything yet.
                        _host.RenderContext.Invalidate(Control.ClientRectangle);
                    }
                    else
                    {
                        Control.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the render context type.
        /// </summary>
        public WidgetRenderContextType RenderContextType
        {
            get { return _renderContextType; }
            set
            {
                if (_renderContextType != value)
                {
                    // The context is created before the type is stored, so an exception thrown by
                    // the factory leaves the previous type and context in place.
                    var context = CreateRenderContext(value);
                    _renderContextType = value;
                    ActiveRenderContext = context;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new render context of the specified type.
        /// </summary>
        /// <param name="type">The <see cref="WidgetRenderContextType"/>.</param>
        protected virtual IWidgetRenderContext CreateRenderContext(WidgetRenderContextType type)
        {
            switch (type)
            {
                case WidgetRenderContextType.Null:
                    return NullRenderContext.Instance;
                case WidgetRenderContextType.GdiPlus:
                    // Factories are created on first use and reused for every later switch to the
                    // same type.
                    if (_gdiPlusFactory == null)
                        _gdiPlusFactory = new GdiPlusRenderContextFactory();
                    return _gdiPlusFactory.Create(Control);
                case WidgetRenderContextType.OpenGL:
                    if (_openGLFactory == null)
                        _openGLFactory = new OpenGLRenderContextFactory();
                    return _openGLFactory.Create(Control);
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Attaches the specified root widget.
        /// </summary>
        /// <param name="rootWidget">The root widget.</param>
        protected override void AttachRootWidget(Widget rootWidget)
        {
            base.AttachRootWidget(rootWidget);
            rootWidget.Host = _host;
            // A root widget with no layout, or with DockStyle.None, keeps its own bounds.
            if (rootWidget.Layout != null && rootWidget.Layout.Dock != DockStyle.None)
            {
                ApplyLayout(rootWidget);
            }
        }

        /// <summary>
        /// Detaches the specified root widget.
        /// </summary>
        /// <param name="rootWidget">The root widget.</param>
        protected override void DetachRootWidget(Widget rootWidget)
        {
            base.DetachRootWidget(rootWidget);
            rootWidget.Host = null;
        }

        /// <summary>
        /// Invalidates the specified rectangle.
        /// </summary>
        /// <param name="invalidRect">The invalid rectangle.</param>
        protected override void Invalidate(Rectangle invalidRect)
        {
            if (!Control.IsDisposed)
            {
                ActiveRenderContext?.Invalidate(invalidRect);
            }
        }

        /// <summary>
        /// Called when the <see cref="WidgetAdapter.Cursor"/> value has been changed.
        /// </summary>
        /// <param name="e">The empty event arguments.</param>
        protected override void OnCursorChanged(EventArgs e)
        {
            Control.Cursor = Cursor;
            base.OnCursorChanged(e);
        }

        /// <summary>
        /// Called when the adapter is about to render itself and its child widgets.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PaintEventArgs" /> instance containing the event data.</param>
        private void OnRenderContextRender(Object sender, EventArgs e)
        {
            IWidgetRenderContext context = (IWidgetRenderContext)sender;
            // Events from a context that was replaced are ignored, and so are nested paints while
            // a render is already in progress.
            if (ReferenceEquals(context, _host.RenderContext) && !context.IsRendering)
            {
                Rectangle clipping = context.Begin(e);
                try
                {
                    if (RootWidget != null && RootWidget.IsVisible)
                    {
                        // Only the part of the invalid area that overlaps the root widget is
                        // drawn; an empty overlap skips rendering.
                        clipping.Intersect(RootWidget.Bounds);
                        if (clipping.Width > 0 && clipping.Height > 0)
                        {
                            RootWidget.Render(context, RootWidget.Location, clipping);
                        }
                    }
                }
                finally
                {
                    // End must run even when a widget throws, otherwise the context stays in the
                    // rendering state.
                    context.End();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.MouseMove"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">If the event e.</param>
        private void OnControlMouseMove(Object sender, MouseEventArgs e)
        {
            HandleMouseMove(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.MouseDown"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">If the event e.</param>
        private void OnControlMouseDown(Object sender, MouseEventArgs e)
        {
            HandleMouseDown(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.MouseUp"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">If the event e.</param>
        private void OnControlMouseUp(Object sender, MouseEventArgs e)
        {
            HandleMouseUp(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.MouseDoubleClick"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">If the event e.</param>
        private void OnControlMouseDoubleClick(Object sender, MouseEventArgs e)
        {
            HandleMouseDoubleClick(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.MouseLeave"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">If the event e.</param>
        private void OnControlMouseLeave(Object sender, EventArgs e)
        {
            HandleMouseLeave();
        }

        /// <summary>
        /// Raises the <see cref="Control.MouseWheel"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">If the event e.</param>
        private void OnControlMouseWheel(Object sender, MouseEventArgs e)
        {
            HandleMouseWheel(e);
        }

        /// <summary>
        /// Raises the <see cref="PointerHelper.PointerDown"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">If the event e.</param>
        private void OnControlPointerDown(Object sender, PointerEventArgs e)
        {
            // A pointer-down is forwarded as a move, not a down, so a touch press does not raise a
            // mouse down.
            HandleMouseMove(new MouseEventArgs(e.Buttons, 0, e.X, e.Y, 0));
        }

        /// <summary>
        /// Raises the <see cref="PointerHelper.PointerUp"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">If the event e.</param>
        private void OnControlPointerUp(Object sender, PointerEventArgs e)
        {
            HandleMouseUp(new MouseEventArgs(e.Buttons, 0, e.X, e.Y, 0));
        }

        /// <summary>
        /// Raises the <see cref="PointerHelper.PointerUpdate"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">If the event e.</param>
        private void OnControlPointerUpdate(Object sender, PointerEventArgs e)
        {
            HandleMouseMove(new MouseEventArgs(e.Buttons, 0, e.X, e.Y, 0));
        }

        /// <summary>
        /// Called when the control has been resized.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The empty event arguments.</param>
        private void OnControlSizeChanged(Object sender, EventArgs e)
        {
            // Docking is applied again on every resize, so docked widgets follow the client area.
            if (RootWidget != null)
                ApplyLayout(RootWidget);
        }

        /// <summary>
        /// Applies the layout to the specified root widget.
        /// </summary>
        /// <param name="rootWidget">The root widget.</param>
        private void ApplyLayout(Widget rootWidget)
        {
            if (rootWidget.Layout != null)
            {
                var dock = rootWidget.Layout.Dock;
                switch (dock)
                {
                        case DockStyle.None:
                            break;
                        case DockStyle.Left:
                        {
                            // Left docking keeps the widget's width and stretches it to the full
                            // padded height.
                            var bounds = RectangleExtensions.ApplyPadding(Control.ClientRectangle, rootWidget.Layout.Margin);
                            bounds.Width = rootWidget.Width;
                            rootWidget.Bounds = bounds;
                        }
                        break;
                        case DockStyle.Top:
                        {
                            var bounds = RectangleExtensions.ApplyPadding(Control.ClientRectangle, rootWidget.Layout.Margin);
                            bounds.Height = rootWidget.Height;
                            rootWidget.Bounds = bounds;
                        }
                        break;
                        case DockStyle.Right:
                        {
                            var parent = RectangleExtensions.ApplyPadding(Control.ClientRectangle, rootWidget.Layout.Margin);
                            Rectangle bounds = parent;
                            // Right-aligned within the padded area, e.g. padded right 300 and
                            // width 50 gives X 250.
                            bounds.X = parent.Right - rootWidget.Width;
                            bounds.Width = rootWidget.Width;
                            rootWidget.Bounds = bounds;
                        }
                        break;
                        case DockStyle.Bottom:
                        {
                            var parent = RectangleExtensions.ApplyPadding(Control.ClientRectangle, rootWidget.Layout.Margin);
                            Rectangle bounds = parent;
                            // Bottom-aligned the same way, e.g. padded bottom 200 and height 40
                            // gives Y 160.
                            bounds.Y = parent.Bottom - rootWidget.Height;
                            bounds.Height = rootWidget.Height;
                            rootWidget.Bounds = bounds;
                        }
                        break;
                        case DockStyle.Fill:
                        {
                            rootWidget.Bounds = RectangleExtensions.ApplyPadding(Control.ClientRectangle, rootWidget.Layout.Margin);
                        }
                        break;
                }
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Gets a value indicating whether this instance has been disposed.
        /// </summary>
        public Boolean IsDisposed { get; private set; }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                Control.MouseMove -= OnControlMouseMove;
                Control.MouseDown -= OnControlMouseDown;
                Control.MouseUp -= OnControlMouseUp;
                Control.MouseLeave -= OnControlMouseLeave;
                Control.MouseWheel -= OnControlMouseWheel;
                Control.SizeChanged -= OnControlSizeChanged;
                Control.MouseDoubleClick -= OnControlMouseDoubleClick;

                EnableTouchSupport = false;

                // The shared null instance stays in place and is never disposed.
                if (!ReferenceEquals(_host.RenderContext, NullRenderContext.Instance))
                {
                    (_host.RenderContext as IDisposable)?.Dispose();
                    _host.RenderContext = NullRenderContext.Instance;
                }

                // The host is detached only after the render context has been released.
                _host.Detach();

                IsDisposed = true;
            }
        }

        #endregion
    }
}
