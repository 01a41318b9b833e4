/*
 * Drives a RegionWidget together with one VertexWidget marker per region point. The markers are
 * not children of the region widget. They are placed in a separate host widget that is added to
 * the region widget's parent, and all controllers whose widgets share that parent use one host.
 * The hosts are kept in a static dictionary with a reference count. When the region widget's
 * parent changes, the private Parent setter releases the old host and takes the new one,
 * reparenting every marker. Assigning Vertices resizes and repositions the marker list inside one
 * update batch. Dispose releases the host reference.
 */
using Dalledor.Widgets;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Dalledor.IPL.UI.Widgets
{
    public class RegionController : IDisposable
    {
        /// <summary>
        /// This same list instance is passed to the RegionWidget constructor, and
        /// UpdateVerticesLocations reports each addition and removal to the widget through
        /// NotifyVertexAdded and NotifyVertexRemoved.
        /// </summary>
        private readonly List<VertexWidget> _vertices;
        /// <summary>
        /// Host entry for the current parent. It is non-null exactly while _parent is non-null, and
        /// holding it counts as one reference on the entry.
        /// </summary>
        private VerticesHostEntry? _verticesHostEntry;
        private Widget? _parent;
        private Widget? _verticesHost;
        private bool _showVertices = true;

        public bool IsVisible
        {
            get => Widget.IsVisible;
            set
            {
                Widget.IsVisible = value;

                // Markers follow the rule Widget.IsVisible && _showVertices, which ShowVertices
                // and newly created markers also use.
                foreach (VertexWidget vertex in _vertices)
                    vertex.IsVisible = Widget.IsVisible && _showVertices;
            }
        }

        public Color Color
        {
            get => Widget.Color;
            set => Widget.Color = value;
        }

        public Color SelectedColor
        {
            get => Widget.SelectedColor;
            set => Widget.SelectedColor = value;
        }

        public string Text
        {
            get => Widget.Text;
            set => Widget.Text = value;
        }

        public bool ShowVertices
        {
            get => _showVertices;
            set
            {
                // Markers are touched only when the flag actually changes.
                if (_showVertices != value)
                {
                    _showVertices = value;

                    foreach (VertexWidget vertex in _vertices)
                        vertex.IsVisible = Widget.IsVisible && _showVertices;
                }
            }
        }

        public Point[] Vertices
        {
            // Returns a new array of positions, so editing it moves nothing; assign an array back
            // to Vertices to apply changes.
            get => _vertices.Select(w => w.Position).ToArray();
            set => UpdateVerticesLocations(value);
        }

        public RegionWidget Widget { get; }

        private Widget? Parent
        {
            get => _parent;
            set
            {
                if (!ReferenceEquals(_parent, value))
                {
                    // Release the old host: detach the markers and drop one reference. When the
                    // last controller for this parent leaves, the dictionary entry is removed and
                    // disposed, which unhooks its WidgetAdded handler.
                    if (_parent is not null && _verticesHostEntry is not null)
                    {
                        foreach (VertexWidget vertex in _vertices)
                            vertex.Parent = null;

                        if (--_verticesHostEntry.ReferencesCount == 0)
                        {
                            _verticesHosts.Remove(_parent);
                            _verticesHostEntry.Dispose();
                        }

                        _verticesHostEntry = null;
                        _verticesHost = null;
                    }

                    _parent = value;

                    if (_parent is not null)
                    {
                        // The first controller for a parent creates the entry with a count of 1,
                        // and each later controller increments that count.
                        if (!_verticesHosts.TryGetValue(_parent, out _verticesHostEntry))
                        {
                            _verticesHostEntry = new VerticesHostEntry(_parent);
                            _verticesHosts.Add(_parent, _verticesHostEntry);
                        }
                        else
                        {
                            ++_verticesHostEntry.ReferencesCount;
                        }

                        _verticesHost = _verticesHostEntry.Host;

                        foreach (VertexWidget vertex in _vertices)
                            vertex.Parent = _verticesHost;
                    }
                }
            }
        }

        public RegionController(RegionWidgetFlags flags = RegionWidgetFlags.None)
        {
            _vertices = new List<VertexWidget>();
            Widget = new RegionWidget(_vertices, flags)
            {
                Layout = new WidgetLayout { Dock = System.Windows.Forms.DockStyle.Fill }
            };
            // Picks up the starting parent; later changes arrive through ParentChanged.
            Parent = Widget.Parent;
            Widget.ParentChanged += OnWidgetParentChanged;
        }

        private void OnWidgetParentChanged(object? sender, EventArgs e) => Parent = Widget.Parent;

        public void Dispose()
        {
            // Unsubscribing first means no later parent change reaches this controller, including
            // any raised during Widget.Dispose. Setting Parent to null then gives back this
            // controller's host reference.
            Widget.ParentChanged -= OnWidgetParentChanged;
            Parent = null;
            Widget.Dispose();
        }

        private void UpdateVerticesLocations(Point[]? points)
        {
            Widget.BeginUpdate();
            try
            {
                // The old bounds are captured before any change so the area the old shape covered
                // is repainted too.
                Rectangle invalidRect = Widget.GetInvalidRect();

                // A null array clears every marker. With 4 markers and 6 points, two markers are
                // appended; with 6 markers and 4 points, the last two are removed. After that,
                // positions are assigned in order.
                int newCount = points?.Length ?? 0;
                while (_vertices.Count < newCount)
                {
                    var vertexWidget = new VertexWidget(Widget.PointSize)
                    {
                        Color = Color,
                        IsVisible = Widget.IsVisible && ShowVertices
                    };
                    _vertices.Add(vertexWidget);
                    // Without a host (no parent yet), the marker lives only in the list, and the
                    // Parent setter attaches it later.
                    _verticesHost?.Children.Add(vertexWidget);
                    Widget.NotifyVertexAdded(vertexWidget);
                }

                while (_vertices.Count > newCount)
                {
                    VertexWidget vertex = _vertices[^1];
                    _verticesHost?.Children.Remove(vertex);
                    _vertices.RemoveAt(_vertices.Count - 1);
                    Widget.NotifyVertexRemoved(vertex);
                }

                for (int i = 0; i < newCount; i++)
                    _vertices[i].Position = points![i];

                invalidRect = Rectangle.Union(invalidRect, Widget.GetInvalidRect());
                Widget.Invalidate(invalidRect);
            }
            finally
            {
                // The finally block keeps BeginUpdate and EndUpdate paired even if a step throws.
                Widget.EndUpdate();
            }
        }

        /// <summary>
        /// Static, so it is shared by every controller and keyed by the parent widget.
        /// </summary>
        private static readonly Dictionary<Widget, VerticesHostEntry> _verticesHosts = new Dictionary<Widget, VerticesHostEntry>();

        private class VerticesHostEntry : IDisposable
        {
            public VerticesHostEntry(Widget parent)
            {
                Host = new Widget
                {
                    Layout = new WidgetLayout { Dock = System.Windows.Forms.DockStyle.Fill },
                    HandlesMouseEvents = false
                };

                // The creating controller holds the first reference.
                ReferencesCount = 1;

                parent.Children.Add(Host);
                // This subscription keeps the host last among the parent's children whenever
                // another widget is added.
                parent.WidgetAdded += OnParentWidgetAdded;
                Parent = parent;
            }

            private bool _isUpdating;

            private void OnParentWidgetAdded(object? sender, WidgetEventArgs e)
            {
                // Guards against this handler running again from its own Add call below.
                if (_isUpdating)
                    return;

                int index = Parent.Children.IndexOf(Host);
                if (index != Parent.Children.Count - 1)
                {
                    _isUpdating = true;
                    try
                    {
                        Parent.Children.RemoveAt(index);
                        Parent.Children.Add(Host);
                    }
                    finally
                    {
                        _isUpdating = false;
                    }
                }
            }

            public Widget Parent { get; }
            public Widget Host { get; }
            public int ReferencesCount { get; set; }

            /// <summary>
            /// Only unhooks the handler; the host widget is left in the parent's children.
            /// </summary>
            public void Dispose() => Parent.WidgetAdded -= OnParentWidgetAdded;
        }
    }
}
