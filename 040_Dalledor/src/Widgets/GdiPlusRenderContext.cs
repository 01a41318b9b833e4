using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Represents an <see cref="IWidgetRenderContext"/> using GDI+ for rendering.
    /// </summary>
    public class GdiPlusRenderContext : IWidgetRenderContext, IDisposable
    {
        #region Events

        /// <summary>
        /// Occurs when the control has to be rendered.
        /// </summary>
        public event EventHandler Render;

        #endregion

        /// <summary>
        /// A stack allows nested paint calls; IsRendering is true whenever it is not empty.
        /// </summary>
        private readonly Stack<Graphics> _requests;

        /// <summary>
        /// Initializes a new instance of the <see cref="GdiPlusRenderContext"/> class.
        /// </summary>
        /// <param name="control">The control to render on.</param>
        public GdiPlusRenderContext(Control control)
        {
            Verify.Argument.IsNotNull(control, "control");

            _requests = new Stack<Graphics>();
            Control = control;
            Control.Paint += OnControlPaint;
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        public Control Control { get; }

        /// <summary>
        /// Gets the render context type.
        /// </summary>
        public WidgetRenderContextType Type { get { return WidgetRenderContextType.GdiPlus; } }

        /// <summary>
        /// Gets the current graphics object.
        /// </summary>
        public Graphics Graphics { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this context is currently rendering.
        /// </summary>
        public Boolean IsRendering { get { return _requests.Count > 0; } }

        #region IRenderContext

        /// <summary>
        /// Invalidates the specified rectangle.
        /// </summary>
        /// <param name="rect">The rect.</param>
        public void Invalidate(Rectangle rect)
        {
            Control.Invalidate(rect);
        }

        /// <summary>
        /// Signals the start rendering phase.
        /// </summary>
        public Rectangle Begin(EventArgs e)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            // Only PaintEventArgs are accepted, because the Graphics object and the clip rectangle
            // come from them.
            if (!(e is PaintEventArgs ev))
                throw new ArgumentException("Invalid paint event arguments.", "e");
            Graphics = ev.Graphics;
            _requests.Push(Graphics);
            return ev.ClipRectangle;
        }

        /// <summary>
        /// Ends the rendering phase.
        /// </summary>
        public void End()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            if ( _requests.Count > 0 )
            {
                _requests.Pop();
                if (_requests.Count > 0)
                {
                    // Graphics is restored to the outer request; after the last End it still
                    // refers to the finished Graphics and must not be used.
                    Graphics = _requests.Peek();
                }
            }
        }

        #endregion

        #region IWidgetRenderContext

        /// <summary>
        /// Called ob the client control was painted.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PaintEventArgs" /> instance containing the event data.</param>
        private void OnControlPaint(Object sender, PaintEventArgs e)
        {
            if ( !IsDisposed )
            {
                Render?.Invoke(this, e);
            }
        }

        /// <summary>
        /// Called before the render function of the specified widget is being called.
        /// </summary>
        /// <param name="widget">The widget whose render function will be called.</param>
        /// <param name="location">The location.</param>
        /// <param name="clipRectangle">The clip rectangle.</param>
        void IWidgetRenderContext.BeforeWidgetRender(Widget widget, Point location, Rectangle clipRectangle)
        {
            // Each widget clip replaces the previous one instead of intersecting with it.
            Graphics.SetClip(clipRectangle);
        }

        /// <summary>
        /// Called after the render function of the specified widget has finished.
        /// </summary>
        /// <param name="widget">The widget whose render function has finished.</param>
        /// <param name="location">The location.</param>
        /// <param name="clipRectangle">The clip rectangle.</param>
        void IWidgetRenderContext.AfterWidgetRender(Widget widget, Point location, Rectangle clipRectangle)
        {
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
                // Only the Paint subscription is released; the Graphics belongs to the paint event
                // and is not disposed here.
                Control.Paint -= OnControlPaint;

                IsDisposed = true;
            }
        }

        #endregion
    }
}
