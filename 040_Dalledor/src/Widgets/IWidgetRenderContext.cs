/*
 * Widget drawing surface: a Render event, rectangle invalidation, a Begin returning a Rectangle
 * paired with End, and hooks around each widget render.
 */
using System;
using System.Drawing;

namespace Dalledor.Widgets {
    public interface IWidgetRenderContext {
        event EventHandler Render;

        void Invalidate(Rectangle rect);

        Boolean IsRendering { get; }
        WidgetRenderContextType Type { get; }

        Rectangle Begin(EventArgs e);
        void End();

        void BeforeWidgetRender(Widget widget, Point location, Rectangle clipRectangle);
        void AfterWidgetRender(Widget widget, Point location, Rectangle clipRectangle);
    }
}
