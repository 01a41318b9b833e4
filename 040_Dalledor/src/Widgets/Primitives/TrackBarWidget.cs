/*
 * Declares an internal widget for a scroll-bar track that stores a fixed orientation and passes
 * one flag to its base.
 */
using System.Windows.Forms;

namespace Dalledor.Widgets.Primitives
{
    internal class TrackBarWidget : Widget
    {
        public TrackBarWidget(Orientation orientation)
            : base(WidgetFlags.DisableChildrenScrollOptimization)
        {
            Orientation = orientation;
        }

        public Orientation Orientation { get; }
    }
}
