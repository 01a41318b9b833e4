/*
 * Draws the widget as a solid rectangle in BackColor, choosing how by the render context's type. A
 * fully transparent color draws nothing, and so does a context that is neither GDI+ nor OpenGL.
 */
using System.Drawing;
using Dalledor.GdiPlus;
using Dalledor.OpenGL;

namespace Dalledor.Widgets.Primitives
{
    public class RectangleWidget : Widget
    {
        private Color _backColor = Color.Transparent;

        public RectangleWidget(WidgetFlags flags = WidgetFlags.None)
            : base(flags)
        { }

        public Color BackColor
        {
            get => _backColor;
            set
            {
                // Assigning the same color again skips Invalidate, so repeated sets cause no
                // repaint.
                if(_backColor != value)
                {
                    _backColor = value;
                    Invalidate();
                }
            }
        }

        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            if (_backColor.A == 0)
            {
                return;
            }

            switch (context)
            {
                case GdiPlusRenderContext gdiPlusContext:
                    // Alpha 255 takes the GdiFill path; any other nonzero alpha goes through a
                    // GDI+ SolidBrush, which blends the color over what is already drawn.
                    if (_backColor.A == 255)
                    {
                        gdiPlusContext.Graphics.GdiFill(BackColor, clipRectangle);
                    }
                    else
                    {
                        using (var brush = new SolidBrush(BackColor))
                        {
                            gdiPlusContext.Graphics.FillRectangle(brush, clipRectangle);
                        }
                    }

                    break;

                case OpenGLRenderContext openGlContext:
                    // Unlike the GDI+ branch, which fills only clipRectangle, this fills the
                    // widget's full bounds at location.
                    Shapes.FillRectangle(new Rectangle(location, Size), _backColor);
                    break;
            }
        }
    }
}
