/*
 * Null is 0, so an unset field of this type reads as Null.
 */
namespace Dalledor.Widgets
{
    public enum WidgetRenderContextType
    {
        Null,
        GdiPlus,
        OpenGL
    }
}
