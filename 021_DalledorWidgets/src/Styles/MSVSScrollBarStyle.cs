/*
 * Supplies the renderers a scroll bar uses for its arrow buttons, thumb and track, all colored
 * from one IColorTable chosen at construction. Dark and Light are ready-made instances over the
 * two built-in tables. Each renderer dispatches on the render context type and draws through GDI+
 * or OpenGL; for any other context it draws nothing. Arrow buttons fill the clipped background and
 * then a triangle from a per-direction GetArrowPolygon. Thumbs fill a band centered across the
 * cross axis, and the track fills its whole clipped area.
 */
using System;
using System.Drawing;
using Dalledor.GdiPlus;
using Dalledor.OpenGL;

using Gl = Dalledor.OpenGL.Gl;

namespace Dalledor.Widgets.Styles
{
    public class MSVSScrollBarStyle : IScrollBarStyle
    {
        /// <summary>
        /// Colors for each part and state: buttons read Background and the Arrow entries, thumbs
        /// read the Thumb entries, and the track reads only Background.
        /// </summary>
        public interface IColorTable
        {
            Color Background { get; }
            Color ArrowNormal { get; }
            Color ArrowHover { get; }
            Color ArrowPressed { get; }
            Color ArrowDisabled { get; }
            Color ThumbNormal { get; }
            Color ThumbHover { get; }
            Color ThumbPressed { get; }
            Color ThumbDisabled { get; }
        }

        private sealed class DarkColorTable : IColorTable
        {
            public Color Background { get; } = Color.FromArgb(62, 62, 66);
            public Color ArrowNormal { get; } = Color.FromArgb(153, 153, 153);
            public Color ArrowHover { get; } = Color.FromArgb(28, 151, 234);
            public Color ArrowPressed { get; } = Color.FromArgb(0, 122, 204);
            public Color ArrowDisabled { get; } = Color.FromArgb(85, 85, 88);
            public Color ThumbNormal { get; } = Color.FromArgb(104, 104, 104);
            public Color ThumbHover { get; } = Color.FromArgb(158, 158, 158);
            public Color ThumbPressed { get; } = Color.FromArgb(239, 235, 239);
            public Color ThumbDisabled { get; } = Color.FromArgb(85, 85, 88);
        }

        private sealed class LightColorTable : IColorTable
        {
            public Color Background { get; } = Color.FromArgb(232, 232, 236);
            public Color ArrowNormal { get; } = Color.FromArgb(134, 137, 153);
            public Color ArrowHover { get; } = Color.FromArgb(28, 151, 234);
            public Color ArrowPressed { get; } = Color.FromArgb(0, 122, 204);
            public Color ArrowDisabled { get; } = Color.FromArgb(202, 203, 211);
            public Color ThumbNormal { get; } = Color.FromArgb(208, 209, 215);
            public Color ThumbHover { get; } = Color.FromArgb(136, 136, 136);
            public Color ThumbPressed { get; } = Color.FromArgb(106, 106, 106);
            public Color ThumbDisabled { get; } = Color.FromArgb(202, 203, 211);
        }

        #region Renderers

        private abstract class ButtonRenderer : IWidgetRenderer
        {
            /// <summary>
            /// Scratch vertex arrays that every button renderer shares, since they are static; each
            /// render refills them through GetArrowPolygon just before drawing.
            /// </summary>
            private static readonly PointF[] _triangleF = new PointF[3];
            private static readonly Point[] _triangle = new Point[3];

            /// <summary>
            /// Fills the first three entries with the arrow triangle for bounds in whole pixels;
            /// used by the odd-width GDI, Mono and OpenGL paths.
            /// </summary>
            protected abstract void GetArrowPolygon(Rectangle bounds, Point[] points);

            /// <summary>
            /// Float variant used by the even-width paths, which antialias the triangle.
            /// </summary>
            protected abstract void GetArrowPolygon(Rectangle bounds, PointF[] points);

            public ButtonRenderer(IColorTable colorTable)
            {
                Verify.Argument.IsNotNull(colorTable, nameof(colorTable));

                ColorTable = colorTable;
            }

            private IColorTable ColorTable { get; }

            /// <summary>
            /// Disabled outranks pressed, and pressed outranks hover, so a pressed button under the
            /// pointer shows ArrowPressed.
            /// </summary>
            private Color GetArrowColor(Widget widget)
            {
                if (!widget.IsEffectiveEnabled)
                {
                    return ColorTable.ArrowDisabled;
                }

                if (widget.IsPressed)
                {
                    return ColorTable.ArrowPressed;
                }

                if (widget.IsMouseOver)
                {
                    return ColorTable.ArrowHover;
                }

                return ColorTable.ArrowNormal;
            }

            /// <summary>
            /// Exactly the three widget states that GetArrowColor reads.
            /// </summary>
            public RendererInvalidateFlags InvalidateFlags => RendererInvalidateFlags.IsMouseOver | RendererInvalidateFlags.IsPressed | RendererInvalidateFlags.IsEffectiveEnabled;

            public void Render(Widget widget, IWidgetRenderContext renderContext, Point location, Rectangle clipRectangle)
            {
                Verify.Argument.IsNotNull(widget, nameof(widget));
                Verify.Argument.IsNotNull(renderContext, nameof(renderContext));

                // A context of any other type falls through the switch, and nothing is drawn.
                switch (renderContext)
                {
                    case GdiPlusRenderContext gdiPlusContext:
                        RenderGdiPlus(widget, location, clipRectangle, gdiPlusContext.Graphics);
                        break;
                    case OpenGLRenderContext openGlContext:
                        RenderOpenGL(widget, location, clipRectangle);
                        break;
                }
            }

            private static void GdiFillRectangle(IntPtr hdc, Rectangle rectangle, Color color)
            {
                // The brush is built from R, G and B only, so the table color's alpha has no
                // effect on this path.
                var hBrush = Native.Gdi32.CreateSolidBrush(Native.Macro.RGB(color.R, color.G, color.B));
                var oldBrush = Native.Gdi32.SelectObject(hdc, hBrush);

                try
                {
                    // With a null pen nothing is outlined, and GDI's Rectangle then fills one
                    // pixel short on the right and bottom, which the +1 on both edges makes up.
                    Native.Gdi32.SelectObject(hdc, Native.Gdi32.GetStockObject(Native.StockObject.NULL_PEN));
                    Native.Gdi32.Rectangle(hdc, rectangle.Left, rectangle.Top, rectangle.Right + 1, rectangle.Bottom + 1);
                }
                finally
                {
                    // The previous brush is selected back before the new one is deleted, and the
                    // finally does this even if drawing throws.
                    Native.Gdi32.SelectObject(hdc, oldBrush);
                    Native.Gdi32.DeleteObject(hBrush);
                }
            }

            private static unsafe void GdiFillPolygon(IntPtr hdc, Point[] polygon, Color color)
            {
                // The triangle is recorded as a path with Polyline and then filled with FillPath,
                // which closes the open figure from the last point back to the first.
                Native.Gdi32.BeginPath(hdc);
                
                Native.POINT* points = stackalloc Native.POINT[polygon.Length];

                for(int i = 0; i < _triangle.Length; ++i)
                {
                    points[i].X = _triangle[i].X;
                    points[i].Y = _triangle[i].Y;
                }

                Native.Gdi32.Polyline(hdc, points, polygon.Length);
                Native.Gdi32.EndPath(hdc);

                var hBrush = Native.Gdi32.CreateSolidBrush(Native.Macro.RGB(color.R, color.G, color.B));
                var oldBrush = Native.Gdi32.SelectObject(hdc, hBrush);

                try
                {
                    Native.Gdi32.FillPath(hdc);
                }
                finally
                {
                    Native.Gdi32.SelectObject(hdc, oldBrush);
                    Native.Gdi32.DeleteObject(hBrush);
                }
            }

            /// <summary>
            /// Fills the background and the arrow with raw GDI through the Graphics' device
            /// context; RenderGdiPlus calls it for odd widths.
            /// </summary>
            private void RenderGdi(Widget widget, Rectangle bounds, Rectangle clipRectangle, Graphics graphics)
            {
                // Mono's gdi32 (libgdiplus) has no brushes or paths: there the same fills go through GDI+.
                if (DpiSystemInformation.IsMono)
                {
                    graphics.GdiFill(ColorTable.Background, Rectangle.Intersect(clipRectangle, bounds));
                    GetArrowPolygon(bounds, _triangle);
                    using (var brush = new SolidBrush(GetArrowColor(widget)))
                    {
                        graphics.FillPolygon(brush, _triangle);
                    }
                    return;
                }

                // The Graphics must not be drawn on while its HDC is held, so everything below
                // goes through hdc, and the finally releases it even on failure.
                var hdc = graphics.GetHdc();

                try
                {
                    Rectangle rectangle = Rectangle.Intersect(clipRectangle, bounds);

                    // Skips the background when the clip and the bounds do not overlap; the arrow
                    // is still drawn.
                    if (rectangle.Width > 0 && rectangle.Height > 0)
                    {
                        GdiFillRectangle(hdc, rectangle, ColorTable.Background);
                    }

                    GetArrowPolygon(bounds, _triangle);
                    GdiFillPolygon(hdc, _triangle, GetArrowColor(widget));
                }
                finally
                {
                    graphics.ReleaseHdc(hdc);
                }
            }

            /// <summary>
            /// Chooses the route by widget width: with width 17 the odd test sends drawing to
            /// RenderGdi with integer vertices, while with width 16 it stays in GDI+ with float
            /// vertices and antialiasing.
            /// </summary>
            private void RenderGdiPlus(Widget widget, Point location, Rectangle clipRectangle, Graphics graphics)
            {
                Rectangle bounds = new Rectangle(location, widget.Size);

                if ((bounds.Width & 1) == 1)
                {
                    RenderGdi(widget, bounds, clipRectangle, graphics);

                    return;
                }

                Rectangle rectangle = Rectangle.Intersect(clipRectangle, bounds);

                if (rectangle.Width > 0 && rectangle.Height > 0)
                {
                    graphics.GdiFill(ColorTable.Background, rectangle);
                }

                using (SolidBrush brush = new SolidBrush(GetArrowColor(widget)))
                {
                    // The smoothing mode is saved and restored so the caller's Graphics is left as
                    // it was; only the arrow is antialiased, because the background fill comes
                    // before the change.
                    var oldSmoothingMode = graphics.SmoothingMode;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                    GetArrowPolygon(bounds, _triangleF);

                    graphics.FillPolygon(brush, _triangleF);
                    graphics.SmoothingMode = oldSmoothingMode;

                }
            }

            /// <summary>
            /// Same split as the GDI+ path: an odd width draws a plain triangle from integer
            /// vertices, and an even width enables blending and polygon smoothing for float
            /// vertices.
            /// </summary>
            private void RenderOpenGL(Widget widget, Point location, Rectangle clipRectangle)
            {
                Rectangle bounds = new Rectangle(location, widget.Size);
                Rectangle rectangle = Rectangle.Intersect(clipRectangle, bounds);

                if (rectangle.Width > 0 && rectangle.Height > 0)
                {
                    Shapes.FillRectangle(rectangle, ColorTable.Background);
                }

                Color arrowColor = GetArrowColor(widget);

                if ((bounds.Width & 1) == 1)
                {
                    GetArrowPolygon(bounds, _triangle);

                    Gl.Begin(PrimitiveType.Triangles);
                    // Color3 receives the color's byte channels, so alpha is not used here.
                    Gl.Color3(arrowColor.R, arrowColor.G, arrowColor.B);

                    for (int i = 0; i < _triangle.Length; ++i)
                    {
                        Gl.Vertex2(_triangle[i].X + 0.1f, _triangle[i].Y + 0.1f);
                    }

                    Gl.End();
                }
                else
                {
                    GetArrowPolygon(bounds, _triangleF);

                    // Alpha blending together with polygon smoothing antialiases the triangle's
                    // edges; both are disabled after End so later drawing is not blended.
                    Gl.Enable(EnableCap.Blend);
                    Gl.Enable(EnableCap.PolygonSmooth);
                    Gl.BlendFunc(BlendingFactor.SrcAlpha, BlendingFactor.OneMinusSrcAlpha);

                    Gl.Begin(PrimitiveType.Triangles);
                    Gl.Color3(arrowColor.R, arrowColor.G, arrowColor.B);

                    for (int i = 0; i < _triangleF.Length; ++i)
                    {
                        Gl.Vertex2(_triangleF[i].X + 0.1f, _triangleF[i].Y + 0.1f);
                    }

                    Gl.End();
                    Gl.Disable(EnableCap.Blend);
                    Gl.Disable(EnableCap.PolygonSmooth);
                }
            }
        }

        private sealed class MSVSUpButtonRenderer : ButtonRenderer
        {
            public MSVSUpButtonRenderer(IColorTable colorTable)
                : base(colorTable)
            { }

            /// <summary>
            /// Upward arrow with its apex at polygon[0]. Example 17×17: arrowWidth
            /// 17&gt;&gt;2&lt;&lt;1 = 8, borderWidth (17-8)/2+1 = 5, centerX X+8, centerY
            /// Y+(17-5-1)/2 = Y+5, giving the apex (X+8, Y+5) and base corners (X+13, Y+11) and
            /// (X+3, Y+11).
            /// </summary>
            protected override void GetArrowPolygon(Rectangle bounds, Point[] polygon)
            {
                int arrowWidth = bounds.Width >> 2 << 1;
                int borderWidth = (bounds.Width - arrowWidth) / 2 + 1;

                int centerX = bounds.X + bounds.Width / 2;
                int centerY = bounds.Y + (bounds.Height - borderWidth - 1) / 2;

                polygon[0] = new Point(centerX, centerY);
                polygon[1] = new Point(centerX + borderWidth, centerY + borderWidth + 1);
                polygon[2] = new Point(centerX - borderWidth, centerY + borderWidth + 1);
            }

            /// <summary>
            /// Example 16×16: arrowWidth 8, borderWidth 4, centerX X+8, centerY Y+5.5-0.5 = Y+5,
            /// giving the apex (X+7.5, Y+5) and base corners (X+11.5, Y+9) and (X+3.5, Y+9).
            /// </summary>
            protected override void GetArrowPolygon(Rectangle bounds, PointF[] polygon)
            {
                int arrowWidth = bounds.Width >> 2 << 1;
                float borderWidth = (bounds.Width - arrowWidth) / 2f;

                float centerX = bounds.X + bounds.Width / 2f;
                float centerY = bounds.Y + (bounds.Height - borderWidth - 1f) / 2f - 0.5f;

                polygon[0] = new PointF(centerX - 0.5f, centerY);
                polygon[1] = new PointF(centerX + borderWidth - 0.5f, centerY + borderWidth);
                polygon[2] = new PointF(centerX - borderWidth - 0.5f, centerY + borderWidth);
            }
        }

        private sealed class MSVSDownButtonRenderer : ButtonRenderer
        {
            public MSVSDownButtonRenderer(IColorTable colorTable)
                : base(colorTable)
            { }

            /// <summary>
            /// Downward arrow with its apex at the bottom. Example 17×17: borderWidth 5, centerY
            /// Y+17-(17-5)/2 = Y+11, giving the apex (X+8, Y+11) and base corners (X+13, Y+6) and
            /// (X+4, Y+6), where the +1 on the last corner moves it one pixel right.
            /// </summary>
            protected override void GetArrowPolygon(Rectangle bounds, Point[] polygon)
            {
                int arrowWidth = bounds.Width >> 2 << 1;
                int borderWidth = (bounds.Width - arrowWidth) / 2 + 1;

                int centerX = bounds.X + bounds.Width / 2;
                int centerY = bounds.Y + bounds.Height - (bounds.Height - borderWidth) / 2;

                polygon[0] = new Point(centerX, centerY);
                polygon[1] = new Point(centerX + borderWidth, centerY - borderWidth);
                polygon[2] = new Point(centerX - borderWidth + 1, centerY - borderWidth);
            }

            /// <summary>
            /// Example 16×16: borderWidth 4, centerX X+8, centerY Y+16-6 = Y+10, giving the apex
            /// (X+7.5, Y+10) and base corners (X+11.5, Y+6) and (X+3.5, Y+6).
            /// </summary>
            protected override void GetArrowPolygon(Rectangle bounds, PointF[] polygon)
            {
                int arrowWidth = bounds.Width >> 2 << 1;
                float borderWidth = (bounds.Width - arrowWidth) / 2f;

                float centerX = bounds.X + bounds.Width / 2f;
                float centerY = bounds.Y + bounds.Height - (bounds.Height - borderWidth) / 2f;

                polygon[0] = new PointF(centerX - 0.5f, centerY);
                polygon[1] = new PointF(centerX + borderWidth - 0.5f, centerY - borderWidth);
                polygon[2] = new PointF(centerX - borderWidth - 0.5f, centerY - borderWidth);
            }
        }

        private sealed class MSVSLeftButtonRenderer : ButtonRenderer
        {
            public MSVSLeftButtonRenderer(IColorTable colorTable)
                : base(colorTable)
            { }

            /// <summary>
            /// Horizontal buttons size the arrow from height, not width. Example 17×17: borderWidth
            /// 5, centerX X+(17-5)/2 = X+6, centerY Y+8, giving the left-pointing apex (X+6, Y+8)
            /// and base corners (X+11, Y+3) and (X+11, Y+13).
            /// </summary>
            protected override void GetArrowPolygon(Rectangle bounds, Point[] polygon)
            {
                int arrowWidth = bounds.Height >> 2 << 1;
                int borderWidth = (bounds.Height - arrowWidth) / 2 + 1;

                int centerX = bounds.X + (bounds.Width - borderWidth) / 2;
                int centerY = bounds.Y + bounds.Height / 2;

                polygon[0] = new Point(centerX, centerY);
                polygon[1] = new Point(centerX + borderWidth, centerY - borderWidth);
                polygon[2] = new Point(centerX + borderWidth, centerY + borderWidth);
            }

            /// <summary>
            /// Example 16×16: borderWidth 4, centerX X+6-1 = X+5, centerY Y+7.5, giving the apex
            /// (X+5, Y+7.5) and base corners (X+9, Y+3.5) and (X+9, Y+11.5).
            /// </summary>
            protected override void GetArrowPolygon(Rectangle bounds, PointF[] polygon)
            {
                int arrowWidth = bounds.Height >> 2 << 1;
                float borderWidth = (bounds.Height - arrowWidth) / 2f;

                float centerX = bounds.X + (bounds.Width - borderWidth) / 2f - 1f;
                float centerY = bounds.Y + bounds.Height / 2f - 0.5f;

                polygon[0] = new PointF(centerX, centerY);
                polygon[1] = new PointF(centerX + borderWidth, centerY - borderWidth);
                polygon[2] = new PointF(centerX + borderWidth, centerY + borderWidth);
            }
        }

        private sealed class MSVSRightButtonRenderer : ButtonRenderer
        {
            public MSVSRightButtonRenderer(IColorTable colorTable)
                : base(colorTable)
            { }

            /// <summary>
            /// Mirror of the left arrow. Example 17×17: centerX X+17-6 = X+11, giving the apex
            /// (X+11, Y+8) and base corners (X+6, Y+3) and (X+6, Y+13).
            /// </summary>
            protected override void GetArrowPolygon(Rectangle bounds, Point[] polygon)
            {
                int arrowWidth = bounds.Height >> 2 << 1;
                int borderWidth = (bounds.Height - arrowWidth) / 2 + 1;

                int centerX = bounds.X + bounds.Width - (bounds.Width - borderWidth) / 2;
                int centerY = bounds.Y + bounds.Height / 2;

                polygon[0] = new Point(centerX, centerY);
                polygon[1] = new Point(centerX - borderWidth, centerY - borderWidth);
                polygon[2] = new Point(centerX - borderWidth, centerY + borderWidth);
            }

            /// <summary>
            /// Example 16×16: borderWidth 4, centerX X+16-6 = X+10, centerY Y+7.5, giving the apex
            /// (X+10, Y+7.5) and base corners (X+6, Y+3.5) and (X+6, Y+11.5).
            /// </summary>
            protected override void GetArrowPolygon(Rectangle bounds, PointF[] polygon)
            {
                int arrowWidth = bounds.Height >> 2 << 1;
                float borderWidth = (bounds.Height - arrowWidth) / 2f;

                float centerX = bounds.X + bounds.Width - (bounds.Width - borderWidth) / 2f;
                float centerY = bounds.Y + bounds.Height / 2f - 0.5f;

                polygon[0] = new PointF(centerX, centerY);
                polygon[1] = new PointF(centerX - borderWidth, centerY - borderWidth);
                polygon[2] = new PointF(centerX - borderWidth, centerY + borderWidth);
            }
        }

        /// <summary>
        /// A thumb is drawn as one filled rectangle; subclasses decide only how much of the cross
        /// axis it covers.
        /// </summary>
        private abstract class MSVSThumbRenderer : IWidgetRenderer
        {
            protected abstract Rectangle GetThumbBounds(Rectangle bounds);

            protected MSVSThumbRenderer(IColorTable colorTable)
            {
                Verify.Argument.IsNotNull(colorTable, nameof(colorTable));

                ColorTable = colorTable;
            }

            private IColorTable ColorTable { get; }

            private Color GetThumbColor(Widget widget)
            {
                if (!widget.IsEffectiveEnabled)
                {
                    return ColorTable.ThumbDisabled;
                }

                // IsTracking keeps the pressed color for the whole drag, even after the pointer
                // leaves the thumb; for other widget types the cast yields null, which counts as
                // not tracking.
                if (widget.IsPressed || ((widget as Primitives.ThumbWidget)?.IsTracking == true))
                {
                    return ColorTable.ThumbPressed;
                }

                if (widget.IsMouseOver)
                {
                    return ColorTable.ThumbHover;
                }

                return ColorTable.ThumbNormal;
            }

            /// <summary>
            /// IsTracking has no flag here; ThumbWidget calls Invalidate itself when tracking ends.
            /// </summary>
            public RendererInvalidateFlags InvalidateFlags => RendererInvalidateFlags.IsMouseOver | RendererInvalidateFlags.IsPressed | RendererInvalidateFlags.IsEffectiveEnabled;

            public void Render(Widget widget, IWidgetRenderContext renderContext, Point location, Rectangle clipRectangle)
            {
                Verify.Argument.IsNotNull(widget, nameof(widget));
                Verify.Argument.IsNotNull(renderContext, nameof(renderContext));

                // The band is clipped first, and nothing is drawn when it misses the clip
                // rectangle.
                Rectangle thumbBounds = GetThumbBounds(new Rectangle(location, widget.Size));
                Rectangle bounds = Rectangle.Intersect(thumbBounds, clipRectangle);

                if (bounds.Width <= 0 || bounds.Height <= 0)
                {
                    return;
                }

                switch (renderContext)
                {
                    case GdiPlusRenderContext gdiPlusContext:
                        gdiPlusContext.Graphics.GdiFill(GetThumbColor(widget), bounds);
                        break;
                    case OpenGLRenderContext openGlContext:
                        Shapes.FillRectangle(bounds, GetThumbColor(widget));
                        break;
                }
            }
        }

        private sealed class MSVSHorizontalThumbRenderer : MSVSThumbRenderer
        {
            public MSVSHorizontalThumbRenderer(IColorTable colorTable)
                : base(colorTable)
            { }

            protected override Rectangle GetThumbBounds(Rectangle bounds)
            {
                // A quarter of the height, by integer division, stays uncovered on each side:
                // height 17 gives a margin of 4 and a band 9 high starting at Y+4.
                int height = bounds.Height / 4;
                int thumbHeight = bounds.Height - (height * 2);

                return new Rectangle(bounds.X, bounds.Y + height, bounds.Width, thumbHeight);
            }
        }

        private sealed class MSVSVerticalThumbRenderer : MSVSThumbRenderer
        {
            public MSVSVerticalThumbRenderer(IColorTable colorTable)
                : base(colorTable)
            { }

            protected override Rectangle GetThumbBounds(Rectangle bounds)
            {
                // Same rule across the width: width 10 gives a margin of 2 and a band 6 wide
                // starting at X+2.
                int width = bounds.Width / 4;
                int thumbWidth = bounds.Width - (width * 2);

                return new Rectangle(bounds.X + width, bounds.Y, thumbWidth, bounds.Height);
            }
        }

        private sealed class MSVSTrackBarRenderer : IWidgetRenderer
        {
            public MSVSTrackBarRenderer(IColorTable colorTable)
            {
                Verify.Argument.IsNotNull(colorTable, nameof(colorTable));

                ColorTable = colorTable;
            }

            private IColorTable ColorTable { get; }

            /// <summary>
            /// The track's color does not depend on any widget state.
            /// </summary>
            public RendererInvalidateFlags InvalidateFlags => RendererInvalidateFlags.None;

            public void Render(Widget widget, IWidgetRenderContext renderContext, Point location, Rectangle clipRectangle)
            {
                Verify.Argument.IsNotNull(widget, nameof(widget));
                Verify.Argument.IsNotNull(renderContext, nameof(renderContext));

                var intersectRectangle = Rectangle.Intersect(new Rectangle(location, widget.Size), clipRectangle);

                if (intersectRectangle.Width <= 0 || intersectRectangle.Height <= 0)
                {
                    return;
                }

                switch (renderContext)
                {
                    case GdiPlusRenderContext gdiPlusContext:
                        gdiPlusContext.Graphics.GdiFill(ColorTable.Background, intersectRectangle);
                        break;
                    case OpenGLRenderContext openGlContext:
                        Shapes.FillRectangle(intersectRectangle, ColorTable.Background);
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Built once per style and returned by the getters, so every scroll bar that uses one
        /// style shares the same renderer objects.
        /// </summary>
        private readonly IWidgetRenderer _upButtonRenderer;
        private readonly IWidgetRenderer _downButtonRenderer;
        private readonly IWidgetRenderer _leftButtonRenderer;
        private readonly IWidgetRenderer _rightButtonRenderer;
        private readonly IWidgetRenderer _horizontalThumbRenderer;
        private readonly IWidgetRenderer _verticalThumbRenderer;
        private readonly IWidgetRenderer _trackBarRenderer;

        /// <summary>
        /// Static initializers run in textual order, so DarkColors and LightColors are set before
        /// Dark and Light are built from them; placing them below would pass null to the
        /// constructor's check.
        /// </summary>
        public static IColorTable DarkColors { get; } = new DarkColorTable();
        public static IColorTable LightColors { get; } = new LightColorTable();
        public static IScrollBarStyle Dark { get; } = new MSVSScrollBarStyle(DarkColors);
        public static IScrollBarStyle Light { get; } = new MSVSScrollBarStyle(LightColors);

        public MSVSScrollBarStyle(IColorTable colorTable)
        {
            Verify.Argument.IsNotNull(colorTable, nameof(colorTable));

            _upButtonRenderer = new MSVSUpButtonRenderer(colorTable);
            _downButtonRenderer = new MSVSDownButtonRenderer(colorTable);

            _leftButtonRenderer = new MSVSLeftButtonRenderer(colorTable);
            _rightButtonRenderer = new MSVSRightButtonRenderer(colorTable);

            _horizontalThumbRenderer = new MSVSHorizontalThumbRenderer(colorTable);
            _verticalThumbRenderer = new MSVSVerticalThumbRenderer(colorTable);

            _trackBarRenderer = new MSVSTrackBarRenderer(colorTable);
        }

        /// <summary>
        /// Decrease maps to left for horizontal and up for vertical; any value outside the two
        /// orientations throws ArgumentException, as in the other getters.
        /// </summary>
        public IWidgetRenderer GetDecreaseButtonRenderer(System.Windows.Forms.Orientation orientation)
        {
            switch (orientation)
            {
                case System.Windows.Forms.Orientation.Horizontal:
                    return _leftButtonRenderer;
                case System.Windows.Forms.Orientation.Vertical:
                    return _upButtonRenderer;
                default:
                    throw new ArgumentException("Invalid orientation value.", nameof(orientation));
            }
        }

        public IWidgetRenderer GetIncreaseButtonRenderer(System.Windows.Forms.Orientation orientation)
        {
            switch (orientation)
            {
                case System.Windows.Forms.Orientation.Horizontal:
                    return _rightButtonRenderer;
                case System.Windows.Forms.Orientation.Vertical:
                    return _downButtonRenderer;
                default:
                    throw new ArgumentException("Invalid orientation value.", nameof(orientation));
            }
        }

        /// <summary>
        /// One track renderer serves both orientations, since it only fills the background.
        /// </summary>
        public IWidgetRenderer GetTrackBarRenderer(System.Windows.Forms.Orientation orientation)
        {
            switch(orientation)
            {
                case System.Windows.Forms.Orientation.Horizontal:
                case System.Windows.Forms.Orientation.Vertical:
                    return _trackBarRenderer;
                default:
                    throw new ArgumentException("Invalid orientation value.", nameof(orientation));
            }
        }

        public IWidgetRenderer GetThumbRenderer(System.Windows.Forms.Orientation orientation)
        {
            switch (orientation)
            {
                case System.Windows.Forms.Orientation.Horizontal:
                    return _horizontalThumbRenderer;
                case System.Windows.Forms.Orientation.Vertical:
                    return _verticalThumbRenderer;
                default:
                    throw new ArgumentException("Invalid orientation value.", nameof(orientation));
            }
        }
    }
}
