/*
 * Finds the deepest visible widget under a point, starting from a root widget and going down one
 * level at a time. The point is converted into each child's local space by subtracting the child's
 * Left and Top. At every level only the first visible child whose HitTest succeeds is followed.
 * Each hit is appended to Widgets, so after a call it holds the path from the root to the returned
 * widget; the next Locate or Clear empties it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Dalledor.Widgets
{
    public class WidgetLocator
    {
        private readonly List<Widget> _widgets = new List<Widget>();
        /// <summary>
        /// Reused across calls. It holds at most one entry at a time because the loop breaks right
        /// after pushing.
        /// </summary>
        private readonly Stack<HitTestEntry> _stack = new Stack<HitTestEntry>();
        public WidgetLocator()
        {
        }
        /// <summary>
        /// Holds the widget to search, the point in that widget's local coordinates and the child
        /// index to start from.
        /// </summary>
        private struct HitTestEntry
        {
            public HitTestEntry(Widget widget, int x, int y, int childIndex)
            {
                Widget = widget;
                X = x;
                Y = y;
                ChildIndex = childIndex;
            }
            public Widget Widget { get; }
            public int X { get; }
            public int Y { get; }
            public int ChildIndex { get; }
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private HitTestEntry PopEntry()
        {
            return _stack.Pop();
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void PushEntry(HitTestEntry entry)
        {
            _stack.Push(entry);
        }
        private bool HasEntries
        {
            get { return _stack.Count > 0; }
        }
        public Widget Locate(Widget root, int x, int y, bool locationIsRelativeToRootParent = false)
        {
            _widgets.Clear();

            // The root must be effectively visible, while children below it are checked only by
            // their own IsVisible.
            if (root != null && root.IsEffectiveVisible)
            {
                if (locationIsRelativeToRootParent)
                {
                    // Example: with the root at Left 10, Top 20, a point of (15, 25) in its
                    // parent's space becomes (5, 5) in root space.
                    x -= root.Left;
                    y -= root.Top;
                }

                if (root.HitTest(x, y))
                {
                    _widgets.Add(root);

                    if (root.HasChildren)
                    {
                        PushEntry(new HitTestEntry(root, x, y, 0));

                        do
                        {
                            var entry = PopEntry();
                            var widget = entry.Widget;

                            // Children are tried in index order, so where siblings overlap, the
                            // lower index wins.
                            for (var i = entry.ChildIndex; i < widget.Children.Count; i++)
                            {
                                var child = widget.Children[i];

                                if (!child.IsVisible)
                                {
                                    continue;
                                }

                                // Example: at (5, 5) in the parent, a child at Left 3, Top 2 is
                                // tested at (2, 3).
                                var childX = entry.X - child.Left;
                                var childY = entry.Y - child.Top;

                                if (child.HitTest(childX, childY))
                                {
                                    _widgets.Add(child);

                                    if (child.HasChildren)
                                    {
                                        // Only the hit child is searched next; later siblings
                                        // are not, so Widgets stays a path.
                                        PushEntry(new HitTestEntry(child, childX, childY, 0));
                                    }
                                    break;
                                }
                            }
                        }
                        while (HasEntries);
                    }

                    // The last entry is the deepest hit; it is the root itself when no child
                    // matched.
                    return _widgets[_widgets.Count - 1];
                }
            }

            // Returns null when the root is null, is not effectively visible or misses the point;
            // Widgets is then empty.
            return null;
        }
        public Widget Locate(Widget root, Point location, bool locationIsRelativeToRootParent = false)
        {
            return Locate(root, location.X, location.Y, locationIsRelativeToRootParent);
        }
        public void Clear()
        {
            _widgets.Clear();
        }
        public IReadOnlyList<Widget> Widgets { get { return _widgets; } }
    }
}
