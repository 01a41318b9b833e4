/*
 * Adapts a WinForms control's Paint event to the widget render-context protocol using GDI+. Each
 * Paint raises Render unless the context is disposed. Handlers pass the PaintEventArgs to Begin,
 * which makes that event's Graphics current and returns the area to repaint, and they finish with
 * End. Nested Begin/End pairs restore the outer Graphics when the inner one ends. Before each
 * widget draws, BeforeWidgetRender clips the current Graphics to that widget. Dispose stops
 * listening for Paint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    public class GdiPlusRenderContext : IWidgetRenderContext, IDisposable
    {
        /// <summary>
        /// Graphics objects from Begin calls that have not yet been ended, innermost on top; its
        /// count is what IsRendering reports.
        /// </summary>
        readonly Stack<Graphics> _requests = new Stack<Graphics>();

        public GdiPlusRenderContext(Control control)
        {
            Verify.Argument.IsNotNull(control, "control");

            Control = control;
            Control.Paint += OnControlPaint;
        }

        public event EventHandler Render;

        public Control Control
        {
            get;
        }

        public WidgetRenderContextType Type
        {
            get
            {
                return WidgetRenderContextType.GdiPlus;
            }
        }

        public Graphics Graphics
        {
            get;
            private set;
        }

        public bool IsRendering
        {
            get
            {
                return _requests.Count > 0;
            }
        }

        public void Invalidate(Rectangle rect)
        {
            Control.Invalidate(rect);
        }

        public Rectangle Begin(EventArgs e)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            // Only paint events carry both the Graphics and the clip rectangle this method needs,
            // so any other EventArgs is rejected.
            if (!(e is PaintEventArgs args))
            {
                throw new ArgumentException("Invalid paint event arguments.", "e");
            }

            Graphics = args.Graphics;

            _requests.Push(Graphics);

            return args.ClipRectangle;
        }

        public void End()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            // An End with no matching Begin does nothing.
            if (_requests.Count > 0)
            {
                _requests.Pop();

                // Returning to an outer Begin makes its Graphics current again; once the stack is
                // empty, Graphics keeps the last value.
                if (_requests.Count > 0)
                {
                    Graphics = _requests.Peek();
                }
            }
        }

        private void OnControlPaint(object sender, PaintEventArgs e)
        {
            if (!IsDisposed)
            {
                Render?.Invoke(this, e);
            }
        }

        void IWidgetRenderContext.BeforeWidgetRender(Widget widget, Point location, Rectangle clipRectangle)
        {
            // SetClip replaces the clip region, so each widget's drawing is cut to its own
            // rectangle rather than combined with the previous widget's clip.
            Graphics.SetClip(clipRectangle);
        }

        void IWidgetRenderContext.AfterWidgetRender(Widget widget, Point location, Rectangle clipRectangle)
        {
        }

        public bool IsDisposed
        {
            get;
            private set;
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                // Unhooking means later paints no longer raise Render.
                Control.Paint -= OnControlPaint;

                IsDisposed = true;
            }
        }
    }
}
