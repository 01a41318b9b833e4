using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Represents a rendering target for a <see cref="Widget"/> tree.
    /// </summary>
    public class WidgetHost
    {
        /// <summary>
        /// Stores the <see cref="IWidgetRenderContext"/> instance associated with this <see cref="WidgetHost"/> instance.
        /// </summary>
        private IWidgetRenderContext _renderContext;

        /// <summary>
        /// Stores the collection of invalid regions of the widget host.
        /// </summary>
        private readonly List<Rectangle> _invalidRegions;

        /// <summary>
        /// Occurs when the <see cref="IWidgetRenderContext"/> instance of the widget host is about to be changed.
        /// </summary>
        /// <remarks>
        /// To handle this event, create an event handler and attach it to the event. When the event is raised,
        /// the handler will be executed.
        /// </remarks>
        public event EventHandler RenderContextChanging;

        /// <summary>
        /// Occurs when the <see cref="IWidgetRenderContext"/> instance of the widget host has changed.
        /// </summary>
        /// <remarks>
        /// To handle this event, create an event handler and attach it to the event. When the event is raised,
        /// the handler will be executed.
        /// </remarks>
        public event EventHandler RenderContextChanged;

        /// <summary>
        /// Occurs when the DPI of the control has changed.
        /// </summary>
        public event EventHandler DeviceDpiChanged;

        private int _deviceDpi;

        /// <summary>
        /// Raises the <see cref="RenderContextChanging"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that provides the event arguments.
        /// </param>
        private void OnRenderContextChanging(EventArgs e)
        {
            RenderContextChanging?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="RenderContextChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that provides the event arguments.
        /// </param>
        private void OnRenderContextChanged(EventArgs e)
        {
            RenderContextChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetHost"/> class.
        /// </summary>
        /// <param name="control">
        /// A <see cref="Control"/> to associate the widget host with.
        /// </param>
        public WidgetHost(Control control)
        {
            Verify.Argument.IsNotNull(control, "control");

            _invalidRegions = new List<Rectangle>();
            Control = control;

            // Initialize the invalidation logic.
            Control.Invalidated += OnControlInvalidated;
            Control.Paint += OnControlPaint;
            Control.Disposed += OnControlDisposed;
            // Mono's WinForms has neither the DPI events nor Control.DeviceDpi: there the default
            // 96 DPI stands for it.
            if (IsMono)
            {
                _deviceDpi = 96;
            }
            else
            {
                AttachDpi(control);
            }

            // A null-object render context stands in until a real one is set, so RenderContext is
            // never null.
            _renderContext = NullRenderContext.Instance;
        }

        /// <summary>
        /// Gets the <see cref="Control"/> the widget host was created for.
        /// </summary>
        /// <value>
        /// A <see cref="Control"/> instance for the widget host.
        /// </value>
        public Control Control { get; }

        /// <summary>
        /// Gets the current DPI of the control's device.
        /// </summary>
        public int DeviceDpi
        {
            get
            {
                return _deviceDpi;
            }
            private set
            {
                if (_deviceDpi != value)
                {
                    _deviceDpi = value;
                    DeviceDpiChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets a collection of invalid rectangle regions for the widget host.
        /// </summary>
        /// <value>
        /// A <see cref="IReadOnlyList&lt;Rectangle&gt;" /> representing a collection of invalid rectangle regions for the widget host.
        /// </value>
        public IReadOnlyList<Rectangle> InvalidRegions
        {
            get
            {
                return _invalidRegions;
            }
        }

        /// <summary>
        /// Gets the <see cref="IWidgetRenderContext"/> instance the widget host renders widget tree to.
        /// </summary>
        public IWidgetRenderContext RenderContext
        {
            get
            {
                return _renderContext;
            }
            internal set
            {
                // Changing is raised before the swap, so handlers can still see the old context
                // and release it.
                if (!ReferenceEquals(_renderContext, value))
                {
                    OnRenderContextChanging(EventArgs.Empty);

                    _renderContext = value;

                    OnRenderContextChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Detaches the widget host from the <see cref="Control"/> it was attached to.
        /// </summary>
        internal void Detach()
        {
            // Disposed stays subscribed, so the render context is still disposed together with the
            // control.
            Control.Invalidated -= OnControlInvalidated;
            Control.Paint -= OnControlPaint;
            if (!IsMono)
            {
                DetachDpi();
            }

            _invalidRegions.Clear();
        }

        private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AttachDpi(Control control)
        {
            // A Form gets DpiChanged while a child control gets DpiChangedAfterParent, so only one
            // of the two is subscribed; Detach has to make the same choice.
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
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DetachDpi()
        {
            Form form = Control as Form;
            if (form != null)
            {
                form.DpiChanged -= OnFormDpiChanged;
            }
            else
            {
                Control.DpiChangedAfterParent -= OnControlDpiChangedAfterParent;
            }
        }

        /// <summary>
        /// Receives a notification from the <see cref="Control"/> when it is about to paint.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="PaintEventArgs"/> that contains the event data.
        /// </param>
        private void OnControlPaint(object sender, PaintEventArgs e)
        {
            // A paint covers all the pending invalid regions, so the list is cleared.
            _invalidRegions.Clear();
        }

        /// <summary>
        /// Receives a notification from the <see cref="Control"/> when it has invalidated its visual content.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="InvalidateEventArgs"/> that contains the event data.
        /// </param>
        private void OnControlInvalidated(object sender, InvalidateEventArgs e)
        {
            // Regions are merged by containment only: a new rectangle inside an existing one is
            // skipped, and existing ones it contains are dropped. Overlapping regions are kept as
            // separate entries.
            for (var i = _invalidRegions.Count - 1; i >= 0; i--)
            {
                var region = _invalidRegions[i];
                if (region.Contains(e.InvalidRect))
                {
                    return;
                }
                if (e.InvalidRect.Contains(region))
                {
                    _invalidRegions.RemoveAt(i);
                }
            }

            _invalidRegions.Add(e.InvalidRect);
        }

        /// <summary>
        /// Receives a notification from the <see cref="Control"/> when it is disposed.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        private void OnControlDisposed(object sender, EventArgs e)
        {
            (RenderContext as IDisposable)?.Dispose();
        }

        private void OnControlDpiChangedAfterParent(object sender, EventArgs e)
        {
            DeviceDpi = Control.DeviceDpi;
        }

        private void OnFormDpiChanged(object sender, DpiChangedEventArgs e)
        {
            DeviceDpi = e.DeviceDpiNew;
        }
    }
}
