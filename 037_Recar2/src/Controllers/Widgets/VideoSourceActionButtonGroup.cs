/*
 * Draws the backdrop for a group of video source actions: a translucent black rectangle, with the
 * group's display name written in white in a strip along the top. There is one render path for
 * GDI+ and one for OpenGL. The OpenGL path takes its font from a resource holder that looks up a
 * shared sprite font when resources are allocated and releases it when they are freed.
 */
namespace Recar2.Controllers.Widgets
{
    using System.Drawing;
    using System.Windows.Forms;
    using Dalledor;
    using Dalledor.Framework;
    using Dalledor.GdiPlus;
    using Dalledor.OpenGL;
    using Dalledor.Video.Interactive;
    using Dalledor.Widgets;

    internal sealed class VideoSourceActionButtonGroup : Widget
    {
        private readonly WidgetResources _resources;
        private readonly OpenGlResources _openGlResources;

        public VideoSourceActionButtonGroup([NotNull] IVideoSourceActionGroup group) : base(WidgetFlags.None)
        {
            Group = group;
            // The OpenGL resource holder is kept in its own field while also being passed to the
            // WidgetResources created for this widget, so RenderOpenGl can reach its font.
            _resources = new WidgetResources(this, _openGlResources = new OpenGlResources());
        }

        /// <summary>
        /// The constructor does not check the group for null, so the renderers read it with ?. and
        /// skip the caption when it is null.
        /// </summary>
        public IVideoSourceActionGroup Group { get; }

        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            switch (context)
            {
                case GdiPlusRenderContext gdiPlus:
                    RenderGdiPlus(gdiPlus.Graphics, location, clipRectangle);
                    break;
                case OpenGLRenderContext openGl:
                    RenderOpenGl(location);
                    break;
            }
        }

        private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
        {
            var rect = new Rectangle(location, Size);
            // Alpha 150 of 255 gives a black backdrop that is partly transparent, so the video
            // still shows through.
            using (var backBrush = new SolidBrush(Color.FromArgb(150, 0, 0, 0)))
                graphics.FillRectangle(backBrush, rect);

            var displayName = Group?.DisplayName;
            // Null, empty or whitespace-only names draw only the backdrop.
            if (!string.IsNullOrWhiteSpace(displayName))
            {
                var groupTextArea = rect;
                // The caption strip is 15 px high at default DPI, scaled for the current DPI. It
                // is forced onto one line and cut with an ellipsis when too long.
                groupTextArea.Height = DpiConverter.DefaultToCurrent.RescaleY(15);
                TextRenderer.DrawText(
                    graphics,
                    displayName,
                    SystemFonts.MessageBoxFont,
                    groupTextArea,
                    Color.White,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            }
        }

        private void RenderOpenGl(Point location)
        {
            var rect = new Rectangle(location, Size);
            Shapes.FillRectangle(rect, Color.FromArgb(150, 0, 0, 0));

            var displayName = Group?.DisplayName;
            if (!string.IsNullOrWhiteSpace(displayName))
            {
                var groupTextArea = rect;
                groupTextArea.Height = DpiConverter.DefaultToCurrent.RescaleY(15);
                // The same strip and text flags as the GDI+ path, drawn with the sprite font
                // looked up in OpenGlResources.
                _openGlResources.Font.DrawString(
                    displayName,
                    groupTextArea,
                    Color.White,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            }
        }

        private sealed class OpenGlResources : OpenGLWidgetResourcesBase
        {
            private readonly Reference<SpriteFont> _fontRef = new Reference<SpriteFont>();

            public SpriteFont Font => _fontRef.Value;

            protected override void AllocateCore(OpenGLRenderContext renderContext)
            {
                base.AllocateCore(renderContext);
                // Looks up the font by this key in the render context's resource store and fills
                // _fontRef with it.
                renderContext.RenderContext.Resources.TryGetResource<SpriteFont>("SystemFonts.MessageBoxFont", _fontRef);
            }

            protected override void FreeCore(OpenGLRenderContext renderContext)
            {
                // The font reference is released before base cleanup runs, reversing the order
                // used in AllocateCore.
                _fontRef.UnreferenceValue();
                base.FreeCore(renderContext);
            }
        }
    }
}
