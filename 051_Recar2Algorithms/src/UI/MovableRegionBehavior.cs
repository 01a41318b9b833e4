/*
 * Follows a press, drag and release on a region widget. MouseDown with the left button starts a
 * drag and records the pointer. Each MouseMove shifts every vertex by the pointer's travel since
 * the last applied move, and MouseUp ends the drag. Attach and Detach add and remove the three
 * handlers as a pair. Detach also clears the drag flag, so reattaching cannot resume an old drag.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor.IPL.UI.Widgets;
using Dalledor.Widgets;

namespace Recar2.Algorithms.UI
{
    /// <summary>
    /// Lets the user drag a whole region with the left button pressed inside it; the region keeps
    /// its shape and stays within the region bounds when they are known.
    /// </summary>
    internal sealed class MovableRegionBehavior : WidgetBehavior<RegionWidget>
    {
        private bool _isMoving;
        private Point _lastLocation;

        /// <summary>
        /// Raised after the behavior has moved the region.
        /// </summary>
        public event EventHandler? Moved;

        protected override void Attach(RegionWidget widget)
        {
            base.Attach(widget);
            widget.MouseDown += OnWidgetMouseDown;
            widget.MouseMove += OnWidgetMouseMove;
            widget.MouseUp += OnWidgetMouseUp;
        }

        protected override void Detach(RegionWidget widget)
        {
            widget.MouseDown -= OnWidgetMouseDown;
            widget.MouseMove -= OnWidgetMouseMove;
            widget.MouseUp -= OnWidgetMouseUp;
            _isMoving = false;
            base.Detach(widget);
        }

        private void OnWidgetMouseDown(object? sender, WidgetMouseEventArgs e)
        {
            // The button must be exactly the left one, so a chord such as left plus right does not
            // start a drag.
            if (e.Buttons == MouseButtons.Left)
            {
                _lastLocation = e.Location;
                _isMoving = true;
            }
        }

        private void OnWidgetMouseUp(object? sender, WidgetMouseEventArgs e)
        {
            _isMoving = false;
        }

        private void OnWidgetMouseMove(object? sender, WidgetMouseEventArgs e)
        {
            // The button is checked again so that a move without the left button held is ignored,
            // even while the drag flag is still set.
            if (!_isMoving || e.Buttons != MouseButtons.Left || Widget == null || Widget.Vertices.Count == 0)
                return;

            int dx = e.X - _lastLocation.X;
            int dy = e.Y - _lastLocation.Y;

            // The offset is cut so that every vertex stays inside the bounds.
            Rectangle bounds = Widget.RegionBounds;
            if (!bounds.IsEmpty)
            {
                int left = Widget.Vertices.Min(v => v.Position.X);
                int top = Widget.Vertices.Min(v => v.Position.Y);
                int right = Widget.Vertices.Max(v => v.Position.X);
                int bottom = Widget.Vertices.Max(v => v.Position.Y);

                // For example, with bounds from 0 to 100 and vertices spanning x 10 to 90, a dx of
                // -30 is clamped to -10 and a dx of 25 to 10.
                dx = System.Math.Max(bounds.Left - left, System.Math.Min(bounds.Right - right, dx));
                dy = System.Math.Max(bounds.Top - top, System.Math.Min(bounds.Bottom - bottom, dy));
            }

            // When clamping leaves no movement there is nothing to repaint and Moved is not
            // raised.
            if (dx == 0 && dy == 0)
                return;

            // The recorded point advances only by the applied delta, so a move that clamping cut
            // short is carried into later deltas. The region then follows again only once the
            // pointer comes back past the edge.
            _lastLocation.Offset(dx, dy);

            // The old area is taken before the vertices move and joined with the new one, so one
            // invalidation repaints both where the region was and where it now is.
            Rectangle invalidRect = Widget.GetInvalidRect();
            foreach (VertexWidget vertex in Widget.Vertices)
            {
                Point position = vertex.Position;
                position.Offset(dx, dy);
                vertex.Position = position;
            }
            Widget.Invalidate(Rectangle.Union(invalidRect, Widget.GetInvalidRect()));

            Moved?.Invoke(this, EventArgs.Empty);
        }
    }
}
