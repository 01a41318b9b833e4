/*
 * Plain widget that records a fixed orientation and opts out of the scroll optimization for its
 * children.
 */
namespace Dalledor.Widgets.Primitives;

using System.Windows.Forms;

internal class TrackWidget : Widget
{
    public TrackWidget(Orientation orientation)
        : base(WidgetFlags.DisableChildrenScrollOptimization)
    {
        this.Orientation = orientation;
    }

    public Orientation Orientation { get; }
}
