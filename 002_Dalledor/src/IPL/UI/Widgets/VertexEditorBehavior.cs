using System;
using System.Drawing;
using Dalledor.Widgets;

namespace Dalledor.IPL.UI.Widgets
{
    /// <summary>
    /// Base of the behaviors that let the user drag the vertices of a <see cref="RegionWidget"/>:
    /// the region passes on each vertex drag and the derived behavior decides where the vertices go.
    /// </summary>
    public abstract class VertexEditorBehavior : WidgetBehavior<RegionWidget>
    {
        /// <summary>
        /// Raised after the behavior has moved a vertex.
        /// </summary>
        public event EventHandler VertexMoved;

        protected virtual void OnVertexMoved(EventArgs e)
        {
            VertexMoved?.Invoke(this, e);
        }

        protected override void Attach(RegionWidget widget)
        {
            base.Attach(widget);
            widget.VertexMoved += OnRegionVertexMoved;
        }

        protected override void Detach(RegionWidget widget)
        {
            widget.VertexMoved -= OnRegionVertexMoved;
            base.Detach(widget);
        }

        private void OnRegionVertexMoved(object sender, VertexMovedEventArgs e)
        {
            OnVertexWidgetMoved((VertexWidget)sender, e.Offset);
        }

        /// <summary>
        /// Called when the user drags <paramref name="widget"/> by <paramref name="offset"/>.
        /// </summary>
        protected abstract void OnVertexWidgetMoved(VertexWidget widget, Point offset);

        /// <summary>
        /// The area the image takes in the region widget; empty while it is not known.
        /// </summary>
        protected Rectangle GetRegionBounds()
        {
            return Widget?.RegionBounds ?? Rectangle.Empty;
        }

        /// <summary>
        /// Keeps a vertex inside the bounds; the right and bottom edges count as inside, as the
        /// corners of a rectangle lie on them.
        /// </summary>
        protected static Point ClampVertexPosition(Point position, Rectangle bounds)
        {
            return new Point(
                System.Math.Min(System.Math.Max(position.X, bounds.Left), bounds.Right),
                System.Math.Min(System.Math.Max(position.Y, bounds.Top), bounds.Bottom));
        }
    }
}
