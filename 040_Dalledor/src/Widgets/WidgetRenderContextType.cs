/*
 * Render context kinds: Null, GdiPlus or OpenGL.
 */
namespace Dalledor.Widgets {
    public enum WidgetRenderContextType {
        Null,
        GdiPlus,
        OpenGL
    }
}
