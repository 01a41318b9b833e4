using System;
using System.Drawing;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Represents the null render context.
    /// </summary>
    public class NullRenderContext : IWidgetRenderContext
    {
        /// <summary>
        /// A single shared instance; it is stateless, so there is nothing to dispose.
        /// </summary>
        public static NullRenderContext Instance { get; } = new NullRenderContext();

        #region Constructors

        private NullRenderContext()
        {
        }

        #endregion

        #region IWidgetRenderContext

        /// <summary>
        /// Gets the render context type.
        /// </summary>
        public WidgetRenderContextType Type { get { return WidgetRenderContextType.Null; } }

        /// <summary>
        /// Gets a value indicating whether this instance is rendering.
        /// </summary>
        public Boolean IsRendering { get { return false; } }

        /// <summary>
        /// Invalidates the specified rectangle.
        /// </summary>
        /// <param name="rect">The rect to invalidate.</param>
        void IWidgetRenderContext.Invalidate(Rectangle rect)
        {
        }

        /// <summary>
        /// Occurs when the control has to be rendered.
        /// </summary>
        event EventHandler IWidgetRenderContext.Render { add { } remove { } }

        /// <summary>
        /// Signals the start rendering phase.
        /// </summary>
        Rectangle IWidgetRenderContext.Begin(EventArgs e)
        {
            // An empty clip makes callers skip drawing.
            return Rectangle.Empty;
        }

        /// <summary>
        /// Ends the rendering phase.
        /// </summary>
        void IWidgetRenderContext.End()
        {
        }

        /// <summary>
        /// Occurs when ever a widget gets rendered.
        /// </summary>
        void IWidgetRenderContext.BeforeWidgetRender(Widget widget, Point location, Rectangle clipRectangle)
        {
        }

        /// <summary>
        /// Occurs when ever a widget has been rendered.
        /// </summary>
        void IWidgetRenderContext.AfterWidgetRender(Widget widget, Point location, Rectangle clipRectangle)
        {
        }

        #endregion
    }
}
