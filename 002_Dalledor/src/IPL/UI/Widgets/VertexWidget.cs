/*
 * Draws a circular, draggable handle on a widget surface, using either GDI+ or immediate-mode
 * OpenGL. A left press records the press point and sets IsMoving. Each later move with the left
 * button held reports the offset from that point through Moved, and any release clears IsMoving.
 * Changes to color, selection, pressed or hover state invalidate the widget, so OnRender draws it
 * filled when highlighted and outlined otherwise. Position is the centre of the bounds, converted
 * to and from Location by half the size.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Dalledor.OpenGL;
using Dalledor.Widgets;

namespace Dalledor.IPL.UI.Widgets
{
    [DebuggerDisplay("{Position}")]
    public sealed class VertexWidget : Widget
    {
        /// <summary>
        /// Keys for the shared Events handler list; each event's handlers are stored under its own
        /// object identity.
        /// </summary>
        private static readonly object MovedEvent = new();
        private static readonly object IsMovingChangedEvent = new();

        public event EventHandler<VertexMovedEventArgs>? Moved
        {
            add => Events.AddHandler(MovedEvent, value);
            remove => Events.RemoveHandler(MovedEvent, value);
        }

        private void OnMoved(VertexMovedEventArgs e)
            => Events.Raise(this, MovedEvent, e);

        public event EventHandler? IsMovingChanged
        {
            add => Events.AddHandler(IsMovingChangedEvent, value);
            remove => Events.RemoveHandler(IsMovingChangedEvent, value);
        }

        private void OnIsMovingChanged(EventArgs e)
            => Events.Raise(this, IsMovingChangedEvent, e);

        private Color _color;
        private bool _isSelected;
        private bool _isMoving;
        private Point _mouseDownLocation;

        public Color Color
        {
            get => _color;
            set
            {
                // Equal values are ignored so unchanged assignments trigger no redraw.
                if (_color != value)
                {
                    _color = value;
                    Invalidate();
                }
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    Invalidate();
                }
            }
        }

        public bool IsMoving
        {
            get => _isMoving;
            private set
            {
                // IsMovingChanged fires only on real transitions, so a mouse-up without a prior
                // left press raises nothing.
                if (_isMoving != value)
                {
                    _isMoving = value;
                    OnIsMovingChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// With Size 10 and Location (100,50), Position is (105,50+5)=(105,55), and setting that
        /// value restores Location (100,50).
        /// </summary>
        public Point Position
        {
            get
            {
                var point = Location;
                point.Offset(Size.Width / 2, Size.Height / 2);
                return point;
            }
            set
            {
                var point = value;
                point.Offset(-Size.Width / 2, -Size.Height / 2);
                Location = point;
            }
        }

        public VertexWidget(int size) : base(WidgetFlags.UntrackedMouseMove)
        {
            _color = Color.Coral;
            // The single size argument is used for both width and height, so the widget is square.
            Size = new Size(size, size);
        }

        public override bool HitTest(int x, int y)
        {
            if (!base.HitTest(x, y))
                return false;

            // The coordinates are widget-relative, and the point must lie strictly inside the
            // circle. With Size 10, (9,5) gives 16 < 25 and hits, while the corner (0,0) gives 50
            // and misses.
            var dx = x - Size.Width / 2;
            var dy = y - Size.Height / 2;
            return dx * dx + dy * dy < Size.Width * Size.Height / 4;
        }

        protected override void OnIsPressedChanged(EventArgs e)
        {
            base.OnIsPressedChanged(e);
            Invalidate();
        }

        protected override void OnIsMouseDirectlyOverChanged(EventArgs e)
        {
            base.OnIsMouseDirectlyOverChanged(e);
            Invalidate();
        }

        protected override void OnMouseDown(WidgetMouseEventArgs args)
        {
            // Only the left button starts a drag. Its press point, in widget coordinates, is the
            // reference for every later offset.
            if (args.Buttons == MouseButtons.Left)
            {
                _mouseDownLocation = args.Location;
                IsMoving = true;
            }

            base.OnMouseDown(args);
        }

        protected override void OnMouseMove(WidgetMouseEventArgs args)
        {
            base.OnMouseMove(args);

            if (IsMoving && args.Buttons == MouseButtons.Left)
            {
                // The offset is always taken from the original press point, not the previous move.
                // A press at (5,5) and a move to (8,4) give (3,-1), and a zero offset raises
                // nothing.
                var point = new Point(
                    args.X - _mouseDownLocation.X,
                    args.Y - _mouseDownLocation.Y);

                if (!point.IsEmpty)
                    OnMoved(new VertexMovedEventArgs(point));
            }
        }

        protected override void OnMouseUp(WidgetMouseEventArgs e)
        {
            // Cleared for a release of any button, before the base handling runs.
            IsMoving = false;
            base.OnMouseUp(e);
        }

        private static void GLPushCircleVertices(float cx, float cy, float r, int segments)
        {
            // The loop includes i == segments, so the last vertex repeats the first at 2π and
            // closes the shape. With 30 segments that makes 31 vertices, 12 degrees apart.
            for (var i = 0; i <= segments; i++)
            {
                var theta = 2 * System.Math.PI * i / segments;
                var x = (float)System.Math.Cos(theta) * r;
                var y = (float)System.Math.Sin(theta) * r;
                Gl.Vertex2(cx + x, cy + y);
            }
        }

        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            // A disabled vertex draws nothing at all, not even its outline.
            if (!IsEnabled)
                return;

            var highlight = IsSelected || IsMouseDirectlyOver || IsPressed || IsMoving;

            if (context is GdiPlusRenderContext gdiContext)
            {
                var g = gdiContext.Graphics;
                // The caller's smoothing mode is saved and restored afterwards, so the shared
                // Graphics is left as it was found.
                var cachedSmoothingMode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.HighQuality;

                var rectangle = new Rectangle(location, Size);
                // The 2-pixel inset keeps the 2-pixel pen inside the bounds. For Size 10 the
                // ellipse is 6 by 6 at location plus (2,2).
                rectangle.Inflate(-2, -2);

                if (highlight)
                {
                    using var brush = new SolidBrush(Color);
                    g.FillEllipse(brush, rectangle);
                }

                using var pen = new Pen(Color, 2);
                g.DrawEllipse(pen, rectangle);

                g.SmoothingMode = cachedSmoothingMode;
            }
            else if (context is OpenGLRenderContext)
            {
                // The radius uses the smaller side. The fill is drawn at radius minus 1 and the
                // outline at radius minus 2, roughly matching the GDI inset.
                var radius = System.Math.Min(Width, Height) / 2f;
                var centerX = location.X + Width / 2f;
                var centerY = location.Y + Height / 2f;

                // Alpha blending lets Color.A and the smoothed edges blend with what is already
                // drawn.
                Gl.Enable(EnableCap.Blend);
                Gl.BlendFunc(BlendingFactor.SrcAlpha, BlendingFactor.OneMinusSrcAlpha);

                if (highlight)
                {
                    Gl.Enable(EnableCap.PolygonSmooth);
                    Gl.Hint(HintTarget.PolygonSmoothHint, HintMode.Nicest);

                    Gl.Begin(PrimitiveType.TriangleFan);
                    Gl.Color4(Color.R, Color.G, Color.B, Color.A);
                    // A triangle fan needs the centre vertex first, then the rim points around it.
                    Gl.Vertex2(centerX, centerY);
                    GLPushCircleVertices(centerX, centerY, radius - 1, 30);
                    Gl.End();

                    Gl.Disable(EnableCap.PolygonSmooth);
                }

                Gl.LineWidth(1.9f);
                Gl.Enable(EnableCap.LineSmooth);
                Gl.Hint(HintTarget.LineSmoothHint, HintMode.Nicest);

                Gl.Begin(PrimitiveType.LineLoop);
                Gl.Color4(Color.R, Color.G, Color.B, Color.A);
                GLPushCircleVertices(centerX, centerY, radius - 2, 30);
                Gl.End();

                // Line smoothing, line width and blending are set back to defaults so later OpenGL
                // drawing is unaffected.
                Gl.Disable(EnableCap.LineSmooth);
                Gl.LineWidth(1);

                Gl.Disable(EnableCap.Blend);
            }
        }
    }
}
