/*
 * Resources are refreshed against a render context, and Update reports the outcome as a bool.
 */
namespace Dalledor.Widgets
{
    public interface IWidgetResources
    {
        bool Update(IWidgetRenderContext renderContext);
    }
}
