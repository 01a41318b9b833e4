/*
 * Gives the widget render-context factory one new GdiPlusRenderContext for each control passed to
 * CreateCore.
 */
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    public class GdiPlusRenderContextFactory : WidgetRenderContextFactory<GdiPlusRenderContext>
    {
        protected override GdiPlusRenderContext CreateCore(Control control)
        {
            return new GdiPlusRenderContext(control);
        }
    }
}
