/*
 * Draws a track bar thumb as a filled shape whose color follows the enabled, pressed and hover
 * states. It uses GDI+ or immediate-mode OpenGL, depending on the render context it receives. One
 * shared instance serves every thumb. Render accepts only TrackBarThumbWidget, builds bounds from
 * the given location and the widget's size, and dispatches to a backend. For each
 * HorizontalAlignment, both backends trace the same outline. Center ends in a point at the bottom
 * middle, Left at the bottom-right corner, and Right at the bottom-left corner.
 */
namespace Dalledor.Widgets.Primitives;

using System.Drawing;
using System.Windows.Forms;
using Dalledor.OpenGL;

internal class TrackBarThumbWidgetRenderer : IWidgetRenderer
{
    public static IWidgetRenderer Instance { get; } = new TrackBarThumbWidgetRenderer();

    /// <summary>
    /// These are the same three states that GetColor reads.
    /// </summary>
    public RendererInvalidateFlags InvalidateFlags =>
        RendererInvalidateFlags.IsMouseOver |
        RendererInvalidateFlags.IsPressed |
        RendererInvalidateFlags.IsEffectiveEnabled;

    /// <summary>
    /// Disabled takes precedence over pressed, and pressed over hover. A pressed thumb under the
    /// mouse therefore gets the pressed blue, while a disabled thumb is grey whatever else is set.
    /// </summary>
    private static Color GetColor(Widget widget)
    {
        if (!widget.IsEffectiveEnabled)
        {
            return Color.FromArgb(200, 200, 200);
        }

        if (widget.IsPressed)
        {
            return Color.FromArgb(0, 113, 206);
        }

        if (widget.IsMouseOver)
        {
            return Color.FromArgb(20, 153, 246);
        }

        return Color.FromArgb(0, 133, 226);
    }

    public void Render(Widget widget, IWidgetRenderContext renderContext, Point location, Rectangle clipRectangle)
    {
        // Any other widget type is silently ignored.
        if (widget is not TrackBarThumbWidget thumb)
        {
            return;
        }

        var bounds = new Rectangle(location, widget.Size);

        // Context types other than these two draw nothing.
        switch (renderContext)
        {
            case GdiPlusRenderContext gdiPlus:
                RenderGdiPlus(thumb, bounds, gdiPlus);
                break;

            // The GL calls are issued directly, so they rely on a GL context already being
            // current. The context object itself is not used.
            case OpenGLRenderContext:
                RenderOpenGL(thumb, bounds);
                break;
        }
    }

    private static void RenderGdiPlus(
        TrackBarThumbWidget thumb,
        Rectangle bounds,
        GdiPlusRenderContext gdiPlus)
    {
        var color = GetColor(thumb);

        using (var path = new System.Drawing.Drawing2D.GraphicsPath())
        {
            switch (thumb.Alignment)
            {
                case HorizontalAlignment.Center:
                    // For bounds (0,0,11,20), the right side stops at 20-(14/2)=13, the left side
                    // at 20-(12/2)=14, and the tip is at (5,20). The +3 and +1 offsets always put
                    // the right shoulder one pixel above the left.
                    path.AddPolygon(new []
                                    {
                                        new Point(bounds.X, bounds.Y),
                                        new Point(bounds.Right, bounds.Y),
                                        new Point(bounds.Right, bounds.Y + bounds.Height - (bounds.Width + 3) / 2),
                                        new Point(bounds.X + (bounds.Width / 2), bounds.Bottom),
                                        new Point(bounds.X, bounds.Y + bounds.Height - ((bounds.Width + 1) / 2))
                                    });

                    break;

                case HorizontalAlignment.Left:
                    // For bounds (0,0,11,20), the left edge stops at y=20-11=9 and the bottom
                    // slants down to the tip at (11,20). Heights smaller than the width push that
                    // left corner above the top.
                    path.AddPolygon(new []
                                    {
                                        new Point(bounds.X, bounds.Y + bounds.Height - bounds.Width),
                                        new Point(bounds.Right, bounds.Bottom),
                                        new Point(bounds.Right, bounds.Y),
                                        new Point(bounds.X, bounds.Y)
                                    });

                    break;

                case HorizontalAlignment.Right:
                    // Mirror image of Left: the right edge stops at Y+H-W, and the tip is the
                    // bottom-left corner.
                    path.AddPolygon(new []
                                    {
                                        new Point(bounds.X, bounds.Y),
                                        new Point(bounds.Right, bounds.Y),
                                        new Point(bounds.Right, bounds.Y + bounds.Height - bounds.Width),
                                        new Point(bounds.X, bounds.Bottom)
                                    });

                    break;
            }

            using (var brush = new SolidBrush(color))
            {
                gdiPlus.Graphics.FillPath(brush, path);
            }
        }
    }

    /// <summary>
    /// Emits the outlines from RenderGdiPlus as immediate-mode GL primitives, with one flat color
    /// set before the vertices.
    /// </summary>
    private static void RenderOpenGL(TrackBarThumbWidget thumb, Rectangle bounds)
    {
        var color = GetColor(thumb);
        switch (thumb.Alignment)
        {
            case HorizontalAlignment.Center:
                // The fan is anchored on the bottom tip and walks the other four vertices around
                // the outline, giving three triangles.
                Gl.Begin(PrimitiveType.TriangleFan);
                Gl.Color3(color.R, color.G, color.B);
                Gl.Vertex2(bounds.X + (bounds.Width / 2), bounds.Bottom);
                Gl.Vertex2(bounds.X, bounds.Y + bounds.Height - ((bounds.Width + 1) / 2));
                Gl.Vertex2(bounds.X, bounds.Y);
                Gl.Vertex2(bounds.Right, bounds.Y);
                Gl.Vertex2(bounds.Right, bounds.Y + bounds.Height - ((bounds.Width + 2) / 2));
                Gl.End();
                break;

            case HorizontalAlignment.Left:
                // A five-vertex strip yields three triangles, (v0,v1,v2), (v1,v2,v3) and
                // (v2,v3,v4). The closing vertex repeats the first, and together they cover the
                // quadrilateral.
                Gl.Begin(PrimitiveType.TriangleStrip);
                Gl.Color3(color.R, color.G, color.B);
                Gl.Vertex2(bounds.X, bounds.Y);
                Gl.Vertex2(bounds.X, bounds.Y + bounds.Height - bounds.Width);
                Gl.Vertex2(bounds.Right, bounds.Bottom);
                Gl.Vertex2(bounds.Right, bounds.Y);
                Gl.Vertex2(bounds.X, bounds.Y);
                Gl.End();
                break;

            case HorizontalAlignment.Right:
                // Same strip pattern as Left, with the mirrored corners.
                Gl.Begin(PrimitiveType.TriangleStrip);
                Gl.Color3(color.R, color.G, color.B);
                Gl.Vertex2(bounds.X, bounds.Y);
                Gl.Vertex2(bounds.Right, bounds.Y);
                Gl.Vertex2(bounds.Right, bounds.Y + bounds.Height - bounds.Width);
                Gl.Vertex2(bounds.X, bounds.Bottom);
                Gl.Vertex2(bounds.X, bounds.Y);
                Gl.End();
                break;
        }
    }
}
