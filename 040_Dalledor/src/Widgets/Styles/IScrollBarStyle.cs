/*
 * Supplies a renderer for each scroll bar part (decrease button, increase button, track bar and
 * thumb) for a given WinForms Orientation.
 */
using System.Windows.Forms;

namespace Dalledor.Widgets.Styles {
    public interface IScrollBarStyle {
        IWidgetRenderer GetDecreaseButtonRenderer(Orientation orientation);
        IWidgetRenderer GetIncreaseButtonRenderer(Orientation orientation);
        IWidgetRenderer GetTrackBarRenderer(Orientation orientation);
        IWidgetRenderer GetThumbRenderer(Orientation orientation);
    }
}
