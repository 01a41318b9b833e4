/*
 * Draws one widget at a location inside a clip rectangle and exposes its RendererInvalidateFlags.
 */
using System.Drawing;

namespace Dalledor.Widgets {
    public interface IWidgetRenderer {
        RendererInvalidateFlags InvalidateFlags { get; }

        void Render(Widget widget, IWidgetRenderContext renderContext, Point location, Rectangle clipRectangle);
    }
}
