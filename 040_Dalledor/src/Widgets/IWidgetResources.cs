/*
 * Resources refreshed against a render context; Update returns a bool.
 */
namespace Dalledor.Widgets {
    public interface IWidgetResources {
        bool Update(IWidgetRenderContext renderContext);
    }
}
