/*
 * Draws an evenly spaced grid of lines over the widget's clip area, zoomed with the mouse wheel
 * and panned by dragging with the left button. GridWidgetParams holds the spacing, color and
 * thickness. The wheel handler writes the new spacing back into it, so a params object passed to
 * the constructor changes along with the widget. The pan is kept in _dx/_dy, reduced modulo the
 * spacing, and both render paths start their lines at location plus that offset. The render
 * context type picks the GDI+ or the OpenGL path, and any other context goes to the base widget.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Dalledor.OpenGL;

namespace Dalledor.Widgets
{
    using Math = System.Math;
    internal class GridWidgetParams
    {
        public int Offset { get; set; }

        public Color Color { get; set; }

        public int Thickness { get; set; }

        /// <summary>
        /// Builds a new instance on each access, so widgets that fall back to the default never
        /// share one mutable object.
        /// </summary>
        public static GridWidgetParams Default => new GridWidgetParams
        {
            Color = Color.FromArgb(200, 255, 255, 255),
            Offset = 60,
            Thickness = 1
        };
    }

    internal class GridWidget : Widget
    {
        private const int MinGridSize = 4, MaxGridSize = 512;

        [NotNull]
        private readonly GridWidgetParams _params;

        /// <summary>
        /// Pointer position minus the pan offset, taken on a left press, so a drag adds its
        /// movement to the offset that was in place at the press.
        /// </summary>
        private int _mx;
        private int _my;
        /// <summary>
        /// Pan offset in pixels, kept within one cell by the modulo. The C# remainder keeps the
        /// sign of the dividend, so the offset can be negative and place the first line left of
        /// location.
        /// </summary>
        private int _dx;
        private int _dy;

        public GridWidget([CanBeNull] GridWidgetParams @params = null)
            : base(WidgetFlags.None)
        {
            _params = @params ?? GridWidgetParams.Default;
            HandlesMouseWheelEvents = true;
        }

        protected override void OnMouseWheel(WidgetMouseEventArgs e)
        {
            // Only the wheel direction counts: each event is one step, whatever the size of the
            // delta.
            var delta = Math.Sign(e.Delta);
            var grid = _params.Offset;

            if (delta > 0)
            {
                // Grows by about 10 percent, truncated. When truncation leaves the value
                // unchanged, a step of 1 is forced: 5 * 1.1 = 5.5 truncates to 5, so the result is
                // 6, while 60 becomes 66.
                var temp = (int)(grid * 1.1);

                grid = grid != temp ? temp : grid + 1;

                if (grid > MaxGridSize)
                    grid = MaxGridSize;
            }
            else if (delta < 0)
            {
                // Shrinks the same way: 60 gives 54, and 4 gives 3, which is then raised back to
                // the minimum of 4.
                var temp = (int)(grid * 0.9);

                grid = grid != temp ? temp : grid - 1;

                if (grid < MinGridSize)
                    grid = MinGridSize;
            }

            if (grid != _params.Offset)
            {
                _params.Offset = grid;

                // Re-reduces the pan so it stays within one cell of the new spacing, e.g. an
                // offset of 50 becomes 2 at spacing 48.
                _dx %= grid;
                _dy %= grid;

                Invalidate();
            }

            base.OnMouseWheel(e);
        }

        protected override void OnMouseDown(WidgetMouseEventArgs e)
        {
            if (e.Buttons == MouseButtons.Left)
            {
                _mx = e.X - _dx;
                _my = e.Y - _dy;

                Cursor = Cursors.SizeAll;
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(WidgetMouseEventArgs e)
        {
            if (e.Buttons == MouseButtons.Left)
            {
                // Example: with offset 10, a press at X 100 stores 90; moving to 130 then gives
                // (130 - 90) % 60 = 40 at spacing 60.
                _dx = (e.X - _mx) % _params.Offset;
                _dy = (e.Y - _my) % _params.Offset;

                Invalidate();
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(WidgetMouseEventArgs e)
        {
            Cursor = Cursors.Default;

            base.OnMouseUp(e);
        }

        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            if (context is GdiPlusRenderContext gdiPlusContext)
            {
                RenderWithGDIPlus(gdiPlusContext.Graphics, location, clipRectangle);

                return;
            }

            if (context is OpenGLRenderContext)
            {
                RenderWithOpenGL(location, clipRectangle);

                return;
            }

            base.OnRender(context, location, clipRectangle);
        }

        private void RenderWithGDIPlus(Graphics graphics, Point location, Rectangle clipRectangle)
        {
            using var pen = new Pen(_params.Color, _params.Thickness);

            // Lines step by the spacing from the pan offset; positions left of the clip are
            // stepped over, not drawn, and each line spans the full clip height.
            for (var x = location.X + _dx; x < clipRectangle.Right; x += _params.Offset)
            {
                if (x >= clipRectangle.X)
                {
                    var p0 = new Point(x, clipRectangle.Y);
                    var p1 = new Point(x, clipRectangle.Bottom);

                    graphics.DrawLine(pen, p0, p1);
                }
            }

            for (var y = location.Y + _dy; y < clipRectangle.Bottom; y += _params.Offset)
            {
                if (y >= clipRectangle.Y)
                {
                    var p0 = new Point(clipRectangle.X, y);
                    var p1 = new Point(clipRectangle.Right, y);

                    graphics.DrawLine(pen, p0, p1);
                }
            }
        }

        private void RenderWithOpenGL(Point location, Rectangle clipRectangle)
        {
            var color = _params.Color;
            // Blending is turned on only for translucent colors and turned off again at the end,
            // so an opaque grid leaves the GL blend state as it found it.
            var blending = color.A < 255;

            if (blending)
            {
                Gl.Enable(EnableCap.Blend);
                Gl.BlendFunc(BlendingFactor.SrcAlpha, BlendingFactor.OneMinusSrcAlpha);
            }

            // Width is set before Begin, as GL ignores it between Begin and End, and is reset to 1
            // afterwards so later drawing is not thickened; color is set between Begin and End.
            Gl.LineWidth(_params.Thickness);

            Gl.Begin(PrimitiveType.Lines);

            Gl.Color4(color.R, color.G, color.B, color.A);

            for (var x = location.X + _dx; x < clipRectangle.Right; x += _params.Offset)
            {
                if (x >= clipRectangle.X)
                {
                    Gl.Vertex2(x, clipRectangle.Y);
                    Gl.Vertex2(x, clipRectangle.Bottom);
                }
            }

            for (var y = location.Y + _dy; y < clipRectangle.Bottom; y += _params.Offset)
            {
                if (y >= clipRectangle.Y)
                {
                    Gl.Vertex2(clipRectangle.X, y);
                    Gl.Vertex2(clipRectangle.Right, y);
                }
            }

            Gl.End();

            Gl.LineWidth(1.0f);

            if (blending)
            {
                Gl.Disable(EnableCap.Blend);
            }
        }
    }
}
