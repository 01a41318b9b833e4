/*
 * Render context that does nothing, shared through a single Instance. It never reports that it is
 * rendering. Begin returns an empty rectangle. Subscriptions to Render are dropped, so the event
 * is never raised.
 */
using System;
using System.Drawing;

namespace Dalledor.Widgets
{
    public class NullRenderContext : IWidgetRenderContext
    {
        /// <summary>
        /// The private constructor keeps Instance as the only object of this type.
        /// </summary>
        private NullRenderContext()
        {
        }

        public static NullRenderContext Instance
        {
            get;
        } = new NullRenderContext();

        #region IWidgetRenderContext implementation

        public WidgetRenderContextType Type => WidgetRenderContextType.Null;

        public bool IsRendering => false;

        void IWidgetRenderContext.Invalidate(Rectangle rect)
        {
        }

        event EventHandler IWidgetRenderContext.Render
        {
            // Handlers are discarded rather than stored.
            add { }
            remove { }
        }

        Rectangle IWidgetRenderContext.Begin(EventArgs e)
        {
            // An empty rectangle gives callers no area to draw.
            return Rectangle.Empty;
        }

        void IWidgetRenderContext.End()
        {
        }

        void IWidgetRenderContext.BeforeWidgetRender(Widget widget, Point location, Rectangle clipRectangle)
        {
        }

        void IWidgetRenderContext.AfterWidgetRender(Widget widget, Point location, Rectangle clipRectangle)
        {
        }

        #endregion IWidgetRenderContext implementation
    }
}
