/*
 * Supplies one IWidgetRenderer for each scroll bar part: the decrease button, increase button,
 * track bar and thumb, each chosen by Orientation.
 */
using System.Windows.Forms;




namespace Dalledor.Widgets.Styles
{
    public interface IScrollBarStyle
    {
        IWidgetRenderer GetDecreaseButtonRenderer(Orientation orientation);

        IWidgetRenderer GetIncreaseButtonRenderer(Orientation orientation);

        IWidgetRenderer GetTrackBarRenderer(Orientation orientation);

        IWidgetRenderer GetThumbRenderer(Orientation orientation);
    }
}
