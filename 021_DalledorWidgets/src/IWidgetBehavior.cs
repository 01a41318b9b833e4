/*
 * Links a behavior object to the Widget it acts on through a settable property.
 */
namespace Dalledor.Widgets
{
    public interface IWidgetBehavior
    {
        Widget Widget { get; set; }
    }
}
