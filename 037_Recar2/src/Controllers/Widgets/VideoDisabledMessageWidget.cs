/*
 * Paints a black area with the Text property centered in white. It is a plain Widget with no
 * channel binding. GDI+ draws with the system message box font, and OpenGL draws with the sprite
 * font that the nested resource class obtains under the matching key.
 */
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.OpenGL;
using Dalledor.Widgets;

namespace Recar2.Controllers.Widgets
{
    internal class VideoDisabledMessageWidget : Widget
    {
        public VideoDisabledMessageWidget()
            : base(WidgetFlags.None)
        {
            _resources = new WidgetResources(this, _openGlResources = new OpenGlResources());
        }

        public string Text
        {
            get { return _text; }
            set
            {
                // Strings are compared by value, so only a real change causes a repaint.
                if (_text != value)
                {
                    _text = value;
                    Invalidate();
                }
            }
        }

        protected override void OnRender(IWidgetRenderContext context, Point location,
            Rectangle clipRectangle)
        {
            switch (context)
            {
                case GdiPlusRenderContext gdiPlusRenderContext:
                    RenderGdiPlus(gdiPlusRenderContext.Graphics, location, clipRectangle);
                    break;

                case OpenGLRenderContext _:
                    RenderOpenGl(location);
                    break;
            }
        }

        private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
        {
            // The GDI+ path fills only the clip rectangle, while the OpenGL path fills the full
            // widget bounds.
            graphics.FillRectangle(Brushes.Black, clipRectangle);

            // Null, empty or whitespace-only text leaves only the black fill.
            if (!string.IsNullOrWhiteSpace(Text))
            {
                var bounds = new Rectangle(location, Size);

                TextRenderer.DrawText(graphics, Text, DefaultFont, bounds,
                    Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        private void RenderOpenGl(Point location)
        {
            var bounds = new Rectangle(location, Size);
            Shapes.FillRectangle(bounds, Color.Black);

            if (!string.IsNullOrWhiteSpace(Text))
            {
                // Draws with the sprite font held by _openGlResources, centered in both directions
                // like the GDI+ path.
                _openGlResources.Font.DrawString(Text, bounds, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        /// <summary>
        /// Takes a reference to the sprite font registered as "SystemFonts.MessageBoxFont" on
        /// allocation and releases it before base cleanup on free.
        /// </summary>
        private sealed class OpenGlResources : OpenGLWidgetResourcesBase
        {
            private readonly Reference<SpriteFont> _fontRef = new Reference<SpriteFont>();

            public SpriteFont Font => _fontRef.Value;

            protected override void AllocateCore(OpenGLRenderContext renderContext)
            {
                base.AllocateCore(renderContext);
                renderContext.RenderContext.Resources.TryGetResource("SystemFonts.MessageBoxFont", _fontRef);
            }

            protected override void FreeCore(OpenGLRenderContext renderContext)
            {
                _fontRef.UnreferenceValue();
                base.FreeCore(renderContext);
            }
        }

        private static Font DefaultFont { get; } = SystemFonts.MessageBoxFont;

        private readonly WidgetResources _resources;
        private readonly OpenGlResources _openGlResources;

        private string _text;
    }
}
