using System.Windows.Forms;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Represents a factory for <see cref="GdiPlusRenderContext"/> instances.
    /// </summary>
    public class GdiPlusRenderContextFactory : WidgetRenderContextFactory<GdiPlusRenderContext>
    {
        protected override GdiPlusRenderContext CreateCore(Control control)
        {
            // A new context is created on each call, and the caller disposes it.
            return new GdiPlusRenderContext(control);
        }
    }
}
