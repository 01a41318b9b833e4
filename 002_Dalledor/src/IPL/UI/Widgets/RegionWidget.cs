/*
 * Draws a polygon through the positions of a shared list of vertex widgets, with GDI+ or OpenGL,
 * and forwards each vertex's Moved event as its own VertexMoved so behaviors can react. It
 * subscribes to every vertex it is given; the list owner must call NotifyVertexAdded or
 * NotifyVertexRemoved after changing the list so subscriptions and repaints follow. ImageBounds
 * and RegionBounds are set from outside and only raise change events for behaviors. Repaints cover
 * the vertex bounding box grown by PointSize plus the label, and BeginUpdate/EndUpdate can defer
 * the repaints that vertex additions and removals cause.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Dalledor.OpenGL;
using Dalledor.Widgets;

namespace Dalledor.IPL.UI.Widgets
{
    /// <summary>
    /// Draws a region given by its vertices (the <see cref="VertexWidget"/>s that
    /// <see cref="RegionController"/> owns and keeps in a host beside this widget, in the same
    /// coordinates) and passes on the user's vertex drags to its behaviors
    /// (<see cref="VertexEditorBehavior"/> and others) through <see cref="VertexMoved"/>.
    /// </summary>
    public class RegionWidget : Widget, IDisposable
    {
        private static readonly object VertexMovedEvent = new();
        private static readonly object ImageBoundsChangedEvent = new();
        private static readonly object RegionBoundsChangedEvent = new();

        /// <summary>
        /// The list passed to the constructor is kept as is, not copied, so additions and removals
        /// made by its owner show up here directly.
        /// </summary>
        private readonly List<VertexWidget> _vertices;
        private readonly RegionWidgetFlags _flags;
        private Color _color = Color.Coral;
        private Color _selectedColor = Color.Yellow;
        private string _text;
        private Rectangle _imageBounds;
        private Rectangle _regionBounds;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; while above zero, InvalidateRegion only sets
        /// _invalidatePending.
        /// </summary>
        private int _updateCount;
        private bool _invalidatePending;

        /// <summary>
        /// Only the vertices in the list at this point get subscribed; later ones need
        /// NotifyVertexAdded.
        /// </summary>
        public RegionWidget(List<VertexWidget> vertices, RegionWidgetFlags flags = RegionWidgetFlags.None)
        {
            Verify.Argument.IsNotNull(vertices, nameof(vertices));

            _vertices = vertices;
            _flags = flags;
            foreach (VertexWidget vertex in _vertices)
                Subscribe(vertex);
        }

        /// <summary>
        /// Raised with the vertex as sender when the user drags one of the region's vertices.
        /// </summary>
        public event EventHandler<VertexMovedEventArgs> VertexMoved
        {
            add => Events.AddHandler(VertexMovedEvent, value);
            remove => Events.RemoveHandler(VertexMovedEvent, value);
        }

        public event EventHandler ImageBoundsChanged
        {
            add => Events.AddHandler(ImageBoundsChangedEvent, value);
            remove => Events.RemoveHandler(ImageBoundsChangedEvent, value);
        }

        public event EventHandler RegionBoundsChanged
        {
            add => Events.AddHandler(RegionBoundsChangedEvent, value);
            remove => Events.RemoveHandler(RegionBoundsChangedEvent, value);
        }

        public IReadOnlyList<VertexWidget> Vertices => _vertices;

        /// <summary>
        /// The size of the vertex markers.
        /// </summary>
        public int PointSize { get; set; } = 10;

        /// <summary>
        /// Pushes the new color to every vertex as well, so markers and outline match.
        /// </summary>
        public Color Color
        {
            get => _color;
            set
            {
                if (_color != value)
                {
                    _color = value;
                    foreach (VertexWidget vertex in _vertices)
                        vertex.Color = value;
                    Invalidate(GetInvalidRect());
                }
            }
        }

        /// <summary>
        /// The color of the region while it or one of its vertices is being dragged.
        /// </summary>
        public Color SelectedColor
        {
            get => _selectedColor;
            set
            {
                if (_selectedColor != value)
                {
                    _selectedColor = value;
                    Invalidate(GetInvalidRect());
                }
            }
        }

        /// <summary>
        /// The old and new text areas are unioned so the previous label is erased even when the new
        /// one is shorter or empty.
        /// </summary>
        public string Text
        {
            get => _text;
            set
            {
                if (_text != value)
                {
                    Rectangle invalidRect = GetInvalidRect();
                    _text = value;
                    Invalidate(Rectangle.Union(invalidRect, GetInvalidRect()));
                }
            }
        }

        /// <summary>
        /// The part of the image that is shown, in image pixels.
        /// </summary>
        public Rectangle ImageBounds
        {
            // Raises ImageBoundsChanged but does not repaint, as drawing depends only on vertex
            // positions and RegionBounds.
            get => _imageBounds;
            set
            {
                if (_imageBounds != value)
                {
                    _imageBounds = value;
                    Events.Raise(this, ImageBoundsChangedEvent, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Where the image is shown, in this widget's coordinates.
        /// </summary>
        public Rectangle RegionBounds
        {
            get => _regionBounds;
            set
            {
                if (_regionBounds != value)
                {
                    // Raises RegionBoundsChanged before repainting the whole widget, so handlers
                    // can move the vertices first.
                    _regionBounds = value;
                    Events.Raise(this, RegionBoundsChangedEvent, EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Drives the choice between Color and SelectedColor in OnRender, which is why press and
        /// vertex moving changes repaint.
        /// </summary>
        private bool IsSelected => IsPressed || _vertices.Any(v => v.IsMoving);

        /// <summary>
        /// Holds back repainting until the matching <see cref="EndUpdate"/>.
        /// </summary>
        public void BeginUpdate()
        {
            ++_updateCount;
        }

        /// <summary>
        /// Extra calls while the count is already zero are ignored. Only the repaint held back by
        /// InvalidateRegion is replayed; Color, Text and other setters repaint at once regardless
        /// of the count.
        /// </summary>
        public void EndUpdate()
        {
            if (_updateCount > 0 && --_updateCount == 0 && _invalidatePending)
            {
                _invalidatePending = false;
                Invalidate(GetInvalidRect());
            }
        }

        /// <summary>
        /// The area the region's outline, vertex markers and text cover; empty without vertices.
        /// </summary>
        public Rectangle GetInvalidRect()
        {
            // Example: vertices at (10,20) and (50,60) with PointSize 10 give bounds
            // (10,20,40,40), inflated to (0,10,60,60).
            if (_vertices.Count == 0)
                return Rectangle.Empty;

            Rectangle rect = GetVerticesBounds();
            rect.Inflate(PointSize, PointSize);

            if (!string.IsNullOrEmpty(_text))
                rect = Rectangle.Union(rect, GetTextBounds());

            return rect;
        }

        /// <summary>
        /// Does not add the vertex to the list; the list is shared, so the owner adds it and this
        /// only subscribes and repaints.
        /// </summary>
        public void NotifyVertexAdded(VertexWidget vertex)
        {
            Verify.Argument.IsNotNull(vertex, nameof(vertex));

            Subscribe(vertex);
            InvalidateRegion();
        }

        /// <summary>
        /// Only unsubscribes and repaints; the repaint rect comes from the list as it stands now.
        /// </summary>
        public void NotifyVertexRemoved(VertexWidget vertex)
        {
            Verify.Argument.IsNotNull(vertex, nameof(vertex));

            vertex.Moved -= OnVertexMoved;
            vertex.IsMovingChanged -= OnVertexIsMovingChanged;
            InvalidateRegion();
        }

        /// <summary>
        /// Only the inside of a region of three or more vertices takes the mouse, so the parts of the
        /// image outside it stay reachable.
        /// </summary>
        public override bool HitTest(int x, int y)
        {
            // With fewer than three vertices there is no inside, so nothing is hit.
            if (!base.HitTest(x, y) || _vertices.Count < 3)
                return false;

            // Even-odd ray casting to the right of the point.
            bool inside = false;
            // j trails i by one and starts at the last vertex, so the closing edge from last to
            // first is tested too.
            for (int i = 0, j = _vertices.Count - 1; i < _vertices.Count; j = i++)
            {
                Point a = _vertices[i].Position;
                Point b = _vertices[j].Position;
                // Counts edges that straddle the horizontal line through y and cross it right of
                // x; straddling means a.Y differs from b.Y, so the division never divides by zero.
                // Example: square (0,0),(10,0),(10,10),(0,10) and point (5,5): the edge at x=0
                // crosses at 0, not right of 5; the edge at x=10 crosses at 10, so inside flips
                // once to true.
                if ((a.Y > y) != (b.Y > y) &&
                    x < (double)(b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    inside = !inside;
                }
            }

            return inside;
        }

        /// <summary>
        /// Unsubscribes only the vertices currently in the list; vertices removed without
        /// NotifyVertexRemoved were already unsubscribed there.
        /// </summary>
        public void Dispose()
        {
            foreach (VertexWidget vertex in _vertices)
            {
                vertex.Moved -= OnVertexMoved;
                vertex.IsMovingChanged -= OnVertexIsMovingChanged;
            }

            Behaviors.Clear();
        }

        /// <summary>
        /// Pressing changes IsSelected, and so the drawing color.
        /// </summary>
        protected override void OnIsPressedChanged(EventArgs e)
        {
            base.OnIsPressedChanged(e);
            Invalidate(GetInvalidRect());
        }

        /// <summary>
        /// Vertex positions are offset by location to get drawing coordinates; contexts other than
        /// GDI+ and OpenGL draw nothing.
        /// </summary>
        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            if (_vertices.Count == 0)
                return;

            Color color = IsSelected ? SelectedColor : Color;
            Point[] points = _vertices.Select(v => new Point(v.Position.X + location.X, v.Position.Y + location.Y)).ToArray();

            if (context is GdiPlusRenderContext gdiContext)
            {
                var g = gdiContext.Graphics;
                var cachedSmoothingMode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.HighQuality;

                // Shading needs both the flag and at least three points, as a polygon has no
                // inside otherwise.
                if ((_flags & RegionWidgetFlags.OutsideShading) != 0 && points.Length >= 3)
                {
                    // Everything the widget covers but the region is darkened.
                    using var outside = new Region(new Rectangle(location, Size));
                    using var path = new GraphicsPath();
                    path.AddPolygon(points);
                    outside.Exclude(path);
                    using var shade = new SolidBrush(Color.FromArgb(96, Color.Black));
                    g.FillRegion(shade, outside);
                }

                // A single vertex draws no outline; two draw a line.
                using (var pen = new Pen(color, 2))
                {
                    if (points.Length >= 3)
                        g.DrawPolygon(pen, points);
                    else if (points.Length == 2)
                        g.DrawLine(pen, points[0], points[1]);
                }

                if (!string.IsNullOrEmpty(_text))
                {
                    Rectangle textBounds = GetTextBounds();
                    textBounds.Offset(location);
                    TextRenderer.DrawText(g, _text, SystemFonts.DefaultFont, textBounds, color, TextFormatFlags.NoPadding);
                }

                // Put back, as the Graphics is shared with other widgets.
                g.SmoothingMode = cachedSmoothingMode;
            }
            else if (context is OpenGLRenderContext)
            {
                Gl.Enable(EnableCap.Blend);
                Gl.BlendFunc(BlendingFactor.SrcAlpha, BlendingFactor.OneMinusSrcAlpha);
                Gl.LineWidth(2);
                Gl.Enable(EnableCap.LineSmooth);

                // With fewer than three points Lines is used: two points give one segment, a
                // single point draws nothing. The OpenGL path draws neither shading nor text.
                Gl.Begin(points.Length >= 3 ? PrimitiveType.LineLoop : PrimitiveType.Lines);
                Gl.Color4(color.R, color.G, color.B, color.A);
                foreach (Point p in points)
                    Gl.Vertex2(p.X, p.Y);
                Gl.End();

                // Puts the OpenGL state back to what was enabled above.
                Gl.Disable(EnableCap.LineSmooth);
                Gl.LineWidth(1);
                Gl.Disable(EnableCap.Blend);
            }
        }

        private void Subscribe(VertexWidget vertex)
        {
            vertex.Moved += OnVertexMoved;
            vertex.IsMovingChanged += OnVertexIsMovingChanged;
        }

        /// <summary>
        /// The vertex, not this widget, is passed on as sender, which VertexEditorBehavior relies
        /// on when it casts the sender.
        /// </summary>
        private void OnVertexMoved(object sender, VertexMovedEventArgs e)
        {
            Events.Raise(sender, VertexMovedEvent, e);
        }

        /// <summary>
        /// Moving state changes IsSelected, so the outline color must be redrawn.
        /// </summary>
        private void OnVertexIsMovingChanged(object sender, EventArgs e)
        {
            Invalidate(GetInvalidRect());
        }

        private void InvalidateRegion()
        {
            if (_updateCount > 0)
                _invalidatePending = true;
            else
                Invalidate(GetInvalidRect());
        }

        /// <summary>
        /// Enumerable.Min and Max throw on an empty sequence, so callers check for vertices first.
        /// </summary>
        private Rectangle GetVerticesBounds()
        {
            int left = _vertices.Min(v => v.Position.X);
            int top = _vertices.Min(v => v.Position.Y);
            int right = _vertices.Max(v => v.Position.X);
            int bottom = _vertices.Max(v => v.Position.Y);
            return Rectangle.FromLTRB(left, top, right, bottom);
        }

        /// <summary>
        /// The text sits above the region's top-left corner.
        /// </summary>
        private Rectangle GetTextBounds()
        {
            Size size = TextRenderer.MeasureText(_text, SystemFonts.DefaultFont, Size.Empty, TextFormatFlags.NoPadding);
            Rectangle vertices = GetVerticesBounds();
            // The label's bottom sits PointSize / 2 above the topmost vertex. Example: text 13
            // high, PointSize 10, top 50 gives y = 50 - 13 - 5 = 32.
            return new Rectangle(vertices.Left, vertices.Top - size.Height - PointSize / 2, size.Width, size.Height);
        }
    }
}
