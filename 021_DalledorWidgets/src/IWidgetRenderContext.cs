/*
 * Declares how widget drawing reaches a control: a factory builds an IWidgetRenderContext for a
 * Control, and the context raises Render, accepts invalidated rectangles, and has Begin and End
 * calls plus Before and After hooks that take the same widget, location and clip rectangle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;




namespace Dalledor.Widgets
{
    public interface IWidgetRenderContextFactory
    {
        IWidgetRenderContext Create(Control control);
    }

    /// <summary>
    /// The out modifier lets a factory of a derived context type be used where one of a base
    /// context type is expected.
    /// </summary>
    public interface IWidgetRenderContextFactory<out T> : IWidgetRenderContextFactory
        where T : IWidgetRenderContext
    {
        /// <summary>
        /// The new keyword hides the base Create so typed callers get T rather than the plain
        /// interface.
        /// </summary>
        new T Create(Control control);
    }

    public interface IWidgetRenderContext
    {
        event EventHandler Render;

        void Invalidate(Rectangle rect);

        bool IsRendering { get; }

        WidgetRenderContextType Type { get; }

        Rectangle Begin(EventArgs e);

        void End();

        void BeforeWidgetRender(Widget widget, Point location, Rectangle clipRectangle);

        void AfterWidgetRender(Widget widget, Point location, Rectangle clipRectangle);
    }
}
