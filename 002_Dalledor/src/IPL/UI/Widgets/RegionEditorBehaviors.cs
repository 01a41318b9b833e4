/*
 * Two editing behaviors that react to a vertex marker being dragged by an offset. The polygon
 * behavior moves just that vertex, clamped to the region bounds when they are non-empty. The
 * rectangle behavior also slides both neighbouring vertices so each edge stays axis-aligned, and
 * pushes the dragged vertex away from its neighbours to respect MinimumSize. Both invalidate the
 * widget and then raise OnVertexMoved.
 */
using System;
using System.Drawing;

namespace Dalledor.IPL.UI.Widgets
{
    public class EditablePolygonBehavior : VertexEditorBehavior
    {
        /// <inheritdoc/>
        protected override void OnVertexWidgetMoved(VertexWidget widget, Point offset)
        {
            Point position = widget.Position;
            position.Offset(offset);

            // Empty bounds turn clamping off, so the vertex follows the drag freely.
            Rectangle bounds = GetRegionBounds();
            if (!bounds.IsEmpty)
                position = ClampVertexPosition(position, bounds);

            widget.Position = position;

            // With no widget attached there is no repaint, but the event is still raised.
            Widget?.Invalidate();

            OnVertexMoved(EventArgs.Empty);
        }
    }

    public class EditableRectangleBehavior : VertexEditorBehavior
    {
        /// <summary>
        /// Gets or sets minimal size of rectangle.
        /// </summary>
        public Size MinimumSize { get; set; }

        /// <inheritdoc/>
        protected override void OnVertexWidgetMoved(VertexWidget widget, Point offset)
        {
            Rectangle bounds = GetRegionBounds();
            // Unlike the polygon behavior, empty bounds drop the move entirely.
            if (bounds.IsEmpty)
                return;

            Point position = widget.Position;
            position.Offset(offset);
            position = ClampVertexPosition(position, bounds);

            // Captured before the neighbours move, so the old outline is repainted as well.
            Rectangle invalidRect = Widget!.GetInvalidRect();

            FindPrevNext(Widget!, widget, out VertexWidget? prev, out VertexWidget? next);
            // With fewer than three vertices, or with a marker not in the region, the move is
            // dropped.
            if (prev is null || next is null)
                return;

            // The edge to prev counts as horizontal when it spans more in X than in Y, measured
            // from the old position. For example, a vertex at (10,0) with prev at (0,0) gives 10 >
            // 0, so the edge is horizontal.
            bool hMove = IsHorizontal(widget.Position, prev);

            if (hMove)
            {
                // Example: with MinimumSize.Width 20, prev.X 0 and a new X of 5, the width is 5 <
                // 20, so X becomes 20. A width of -5 gives -20 instead, and a width of 0 goes
                // positive.
                if (MinimumSize.Width != 0)
                {
                    int width = position.X - prev.Position.X;
                    if (System.Math.Abs(width) < MinimumSize.Width)
                        position = new Point(prev.Position.X + (width < 0 ? -1 : +1) * MinimumSize.Width, position.Y);
                }
            }
            else
            {
                if (MinimumSize.Height != 0)
                {
                    int height = position.Y - prev.Position.Y;
                    if (System.Math.Abs(height) < MinimumSize.Height)
                        position = new Point(position.X, prev.Position.Y + (height < 0 ? -1 : +1) * MinimumSize.Height);
                }
            }

            // The edge to next runs the other way, so the opposite dimension is checked against
            // next.
            if (!hMove)
            {
                if (MinimumSize.Width != 0)
                {
                    int width = position.X - next.Position.X;
                    if (System.Math.Abs(width) < MinimumSize.Width)
                        position = new Point(next.Position.X + (width < 0 ? -1 : +1) * MinimumSize.Width, position.Y);
                }
            }
            else
            {
                if (MinimumSize.Height != 0)
                {
                    int height = position.Y - next.Position.Y;
                    if (System.Math.Abs(height) < MinimumSize.Height)
                        position = new Point(position.X, next.Position.Y + (height < 0 ? -1 : +1) * MinimumSize.Height);
                }
            }

            // Along a horizontal edge, prev takes the new Y and next takes the new X; otherwise it
            // is the reverse, so both edges stay axis-aligned.
            if (prev is not null)
                prev.Position = hMove ? new Point(prev.Position.X, position.Y) : new Point(position.X, prev.Position.Y);

            if (next is not null)
                next.Position = hMove ? new Point(position.X, next.Position.Y) : new Point(next.Position.X, position.Y);

            widget.Position = position;

            invalidRect = Rectangle.Union(invalidRect, Widget.GetInvalidRect());
            Widget.Invalidate(invalidRect);

            OnVertexMoved(EventArgs.Empty);
        }

        private static bool IsHorizontal(Point p1, VertexWidget w2)
        {
            return System.Math.Abs(p1.X - w2.Position.X) > System.Math.Abs(p1.Y - w2.Position.Y);
        }

        /// <summary>
        /// Neighbours wrap around: index 0 takes the last vertex as prev, and the last index takes
        /// vertex 0 as next. The marker is found by == against each list entry.
        /// </summary>
        private static void FindPrevNext(RegionWidget root, VertexWidget widget, out VertexWidget? prev, out VertexWidget? next)
        {
            if (root.Vertices.Count < 3)
            {
                prev = null;
                next = null;
                return;
            }

            int index = -1;
            for (int i = 0; i < root.Vertices.Count; i++)
            {
                if (root.Vertices[i] == widget)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
            {
                prev = null;
                next = null;
                return;
            }

            prev = index == 0 ? root.Vertices[^1] : root.Vertices[index - 1];
            next = index == root.Vertices.Count - 1 ? root.Vertices[0] : root.Vertices[index + 1];
        }
    }
}
