/*
 * Draws a small status bar for a channel whose intent is video processing or parking monitoring:
 * up to four green segments for the process unit's stage, with the localized stage name under
 * them. OnRender chooses the stage, then hands off to a GDI+ path or an OpenGL path that draw the
 * same layout. The GDI+ path uses the widget's Font, and the OpenGL path uses a shared sprite font
 * held by the nested resource class. Changing the font or the background invalidates the widget,
 * so the next render uses the new value.
 */
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.OpenGL;
using Dalledor.Widgets;
using Recar2.Core;

namespace Recar2.Controllers.Widgets
{
    internal class RecognitionStatusWidget : VideoChannelWidgetBase
    {
        /// <summary>
        /// Starts with the half-transparent default background, and its 100×20 size at default DPI
        /// is rescaled to the current DPI.
        /// </summary>
        public RecognitionStatusWidget()
            : base(WidgetFlags.None)
        {
            _background = DefaultBackground;

            // _openGlResources is assigned inside this call so that RenderOpenGL can reach the
            // sprite font directly.
            _resources = new WidgetResources(this, _openGlResources = new OpenGlResources());

            Size = DpiConverter.DefaultToCurrent.Rescale(new Size(100, 20));
            HandlesMouseEvents = false;
        }

        public Font Font
        {
            // With no font set, it falls back first to the host control's font and then to the
            // system message box font; setting null brings this fallback back.
            get => _font ?? (HostControl == null ? DefaultFont : HostControl.Font);
            set
            {
                // Fonts are compared by reference, so assigning an equal but distinct Font
                // instance still invalidates.
                if (!ReferenceEquals(_font, value))
                {
                    _font = value;
                    Invalidate();
                }
            }
        }

        public Color Background
        {
            get { return _background; }
            set
            {
                if (_background != value)
                {
                    _background = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// True only when a channel is attached and its intent is VideoProcess or
        /// ParkingMonitoring; with no channel the intent is null and falls to default.
        /// </summary>
        private bool CanRender
        {
            get
            {
                switch (VideoChannel?.Intended)
                {
                    case ChannelIntend.VideoProcess:
                    case ChannelIntend.ParkingMonitoring:
                        return true;

                    default:
                        return false;
                }
            }
        }

        protected override void OnRender(IWidgetRenderContext context, Point location,
            Rectangle clipRectangle)
        {
            if (!CanRender)
            {
                return;
            }

            // Nothing is drawn, not even the background, when the channel is not the concrete
            // VideoChannel type or has no process unit.
            var processUnit = (VideoChannel as VideoChannel)?.ProcessUnit;
            if (processUnit != null)
            {
                // A stopped unit is shown as NotActive, so no progress segments are drawn.
                var stage = processUnit.IsStarted ? processUnit.BestAverageStage : ProcessUnitStage.NotActive;

                // Render contexts other than GDI+ and OpenGL draw nothing.
                switch (context)
                {
                    case GdiPlusRenderContext gdiPlusRenderContext:
                        RenderGdiPlus(gdiPlusRenderContext.Graphics, location, stage);
                        break;

                    case OpenGLRenderContext _:
                        RenderOpenGL(location, stage);
                        break;
                }
            }
        }

        private void RenderGdiPlus(Graphics graphics, Point location, ProcessUnitStage stage)
        {
            var bounds = new Rectangle(location, Size);

            using (var brush = new SolidBrush(Background))
                graphics.FillRectangle(brush, bounds);

            // Scales the 2-pixel bar height by vertical DPI over 96: at 144 DPI, (int)3.0 gives 3;
            // at 120 DPI, (int)2.5 gives 2.
            var scaleY = graphics.DpiY / 96f;

            int lineHeight = (int)(2 * scaleY);

            // Green brightens with the segment index: 150 + i*100/4 in integer math gives 150,
            // 175, 200 and 225 for i = 0 to 3.
            Color GetStageColor(int value) => Color.FromArgb(0, 150 + (value * 100 / 4), 0);

            if ((int)stage > (int)ProcessUnitStage.NoMotion)
            {
                // Segments count the stages after NoMotion, so the enum values above NoMotion must stay
                // consecutive and number at most four to fit the bar.
                var nstages = (int)stage - (int)ProcessUnitStage.NoMotion;

                // The bar is split into four equal slots: at width 100 each slot is 25 pixels, and
                // segment i starts at X+25i+1 with width 23, leaving a 1-pixel gap on each side.
                int stageWidth = bounds.Width / 4;

                for (int i = 0; i < nstages; ++i)
                {
                    var stageRectangle = new Rectangle(bounds.X + ((i * stageWidth) + 1),
                        bounds.Y + 1, stageWidth - 2, lineHeight);

                    using (var brush = new SolidBrush(GetStageColor(i)))
                        graphics.FillRectangle(brush, stageRectangle);
                }
            }

            var textBounds = bounds;

            var text = stage.ToLocalizedString();

            // The text area starts below the segment row so the stage name does not overlap the
            // bar.
            textBounds.Y += lineHeight;
            textBounds.Height -= lineHeight;

            TextRenderer.DrawText(graphics, text, Font, textBounds,
                Color.White, TextFormatFlags.VerticalCenter);
        }

        private void RenderOpenGL(Point location, ProcessUnitStage stage)
        {
            var bounds = new Rectangle(location, Size);

            Shapes.FillRectangle(bounds, Background);

            // Takes the vertical DPI from Dpi.Current instead of a Graphics object; the layout
            // below matches RenderGdiPlus step for step.
            var scaleY = Dpi.Current.Y / 96f;

            int lineHeight = (int)(2 * scaleY);

            Color GetStageColor(int value)
            {
                return Color.FromArgb(0, 150 + (value * 100 / 4), 0);
            }

            if ((int)stage > (int)ProcessUnitStage.NoMotion)
            {
                var nstages = (int)stage - (int)ProcessUnitStage.NoMotion;

                int stageWidth = bounds.Width / 4;

                for (int i = 0; i < nstages; ++i)
                {
                    var stageRectangle = new Rectangle(bounds.X + ((i * stageWidth) + 1),
                        bounds.Y + 1, stageWidth - 2, lineHeight);

                    var color = GetStageColor(i);
                    Shapes.FillRectangle(stageRectangle, color);
                }
            }

            // Background and segments are drawn even before the sprite font is allocated; only the
            // text waits for it.
            if (_openGlResources.Allocated)
            {
                var font = _openGlResources.Font;

                var text = stage.ToLocalizedString();

                var textBounds = bounds;

                textBounds.Y += lineHeight;
                textBounds.Height -= lineHeight;

                font.DrawString(text, textBounds, Color.White, TextFormatFlags.VerticalCenter);
            }
        }

        /// <summary>
        /// Holds a reference to the sprite font registered under "SystemFonts.MessageBoxFont",
        /// taken when OpenGL resources are allocated and dropped when they are freed.
        /// </summary>
        private sealed class OpenGlResources : OpenGLWidgetResourcesBase
        {
            private readonly Reference<SpriteFont> _fontRef = new Reference<SpriteFont>();

            public SpriteFont Font => _fontRef.Value;

            protected override void AllocateCore(OpenGLRenderContext renderContext)
            {
                base.AllocateCore(renderContext);
                // The lookup runs after base allocation; FreeCore releases the reference before
                // base cleanup, in the reverse order.
                renderContext.RenderContext.Resources.TryGetResource("SystemFonts.MessageBoxFont", _fontRef);
            }

            protected override void FreeCore(OpenGLRenderContext renderContext)
            {
                _fontRef.UnreferenceValue();
                base.FreeCore(renderContext);
            }
        }

        private static Font DefaultFont { get; } = SystemFonts.MessageBoxFont;

        /// <summary>
        /// Black at alpha 128, which is half-transparent.
        /// </summary>
        private static Color DefaultBackground { get; } = Color.FromArgb(128, 0, 0, 0);

        private readonly WidgetResources _resources;
        private readonly OpenGlResources _openGlResources;

        private Font _font;
        private Color _background;
    }
}
