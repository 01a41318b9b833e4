/*
 * Draws a widget through a render context and reports, as flags, which state changes call for a
 * redraw.
 */
using System.Drawing;
using System.Runtime.CompilerServices;




namespace Dalledor.Widgets
{
    public interface IWidgetRenderer
    {
        RendererInvalidateFlags InvalidateFlags
        {
            get;
        }

        void Render(Widget widget, IWidgetRenderContext renderContext, Point location, Rectangle clipRectangle);
    }
}
