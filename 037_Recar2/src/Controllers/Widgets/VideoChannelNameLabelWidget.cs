/*
 * Draws the attached channel's name in white on a half-transparent strip; when the name is shorter
 * than the widget, the strip shrinks to the text width and is centered. The GDI+ path measures the
 * name once and caches the width until a channel is attached or the channel reports a property
 * change. The OpenGL path measures on every render with a shared sprite font. The
 * PropertiesChanged subscription follows the attach and detach calls that the base class makes
 * when VideoChannel is set.
 */
using System;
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
    internal class VideoChannelNameLabelWidget : VideoChannelWidgetBase
    {
        public VideoChannelNameLabelWidget()
            : base(WidgetFlags.None)
        {
            _background = DefaultBackground;
            // -1 marks the cached text width as unknown, so the next GDI+ render measures again.
            _cachedTextWidth = -1;

            _resources = new WidgetResources(this, _openGlResources = new OpenGlResources());

            // Only the height is set here: 18 at default DPI, rescaled to the current DPI.
            Height = DpiConverter.DefaultToCurrent.RescaleY(18);
            HandlesMouseEvents = false;
        }

        public Font Font
        {
            get => _font ?? (HostControl == null ? DefaultFont : HostControl.Font);
            set
            {
                // Uses Equals, so a different Font instance that is equal in value does not
                // invalidate.
                if (!Equals(_font, value))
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

        protected override void AttachToVideoChannel(IVideoChannel videoChannel)
        {
            // Any property change on the channel, not just the name, clears the cached width.
            videoChannel.PropertiesChanged += OnVideoChannelChannelNameChanged;
            _cachedTextWidth = -1;

            base.AttachToVideoChannel(videoChannel);
        }

        protected override void DetachFromVideoChannel(IVideoChannel videoChannel)
        {
            videoChannel.PropertiesChanged -= OnVideoChannelChannelNameChanged;
            base.DetachFromVideoChannel(videoChannel);
        }

        /// <summary>
        /// Clears the width cache and asks for a repaint, so the next render measures the name
        /// again.
        /// </summary>
        private void OnVideoChannelChannelNameChanged(object sender, EventArgs e)
        {
            _cachedTextWidth = -1;
            Invalidate();
        }

        /// <summary>
        /// Any attached channel can be drawn, whatever its intent.
        /// </summary>
        private bool CanRender => VideoChannel != null;

        protected override void OnRender(IWidgetRenderContext context, Point location,
            Rectangle clipRectangle)
        {
            if (CanRender)
            {
                switch (context)
                {
                    case GdiPlusRenderContext gdiPlusRenderContext:
                        RenderGdiPlus(gdiPlusRenderContext.Graphics, location, clipRectangle);
                        break;

                    case OpenGLRenderContext _:
                        RenderOpenGL(location);
                        break;
                }
            }
        }

        private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
        {
            var channelName = VideoChannel?.ChannelName;
            if (channelName != null)
            {
                var bounds = new Rectangle(location, Size);
                var font = Font;

                // The width is measured on first need with the current font and kept until it is
                // reset to -1.
                if (_cachedTextWidth < 0)
                {
                    _cachedTextWidth = TextRenderer.MeasureText(graphics, channelName, font).Width;
                }

                // Narrower text shrinks the strip to its width and centers it: a 200-pixel widget
                // with 120-pixel text gives diff 80, width 120 and X moved by 40. Wider text keeps
                // the full bounds and is cut with an ellipsis.
                if (_cachedTextWidth < bounds.Width)
                {
                    var diffWidth = bounds.Width - _cachedTextWidth;
                    bounds.Width -= diffWidth;
                    bounds.X += diffWidth / 2;
                }

                using (var brush = new SolidBrush(Background))
                    graphics.FillRectangle(brush, bounds);

                TextRenderer.DrawText(graphics, channelName, font, bounds,
                    Color.White, TextFormatFlags.EndEllipsis
                    | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter
                    | TextFormatFlags.PreserveGraphicsClipping);
            }
        }

        private void RenderOpenGL(Point location)
        {
            var channelName = VideoChannel?.ChannelName;
            if (channelName != null)
            {
                var bounds = new Rectangle(location, Size);
                var font = _openGlResources.Font;

                // Adds 8 pixels of padding to the measured width: with a 200-pixel widget and a
                // 112-pixel name, the strip becomes 120 wide at X+40.
                var stringSize = font.MeasureString(channelName, bounds).Width + 8;

                if (stringSize < bounds.Width)
                {
                    var diffWidth = bounds.Width - stringSize;

                    bounds.Width -= diffWidth;
                    bounds.X += diffWidth / 2;
                }

                Shapes.FillRectangle(bounds, Background);

                font.DrawString(channelName, bounds, Color.White, TextFormatFlags.EndEllipsis
                    | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        /// <summary>
        /// Takes a reference to the sprite font registered under "SystemFonts.MessageBoxFont" on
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

        private static Color DefaultBackground { get; } = Color.FromArgb(128, 0, 0, 0);

        private readonly WidgetResources _resources;
        private readonly OpenGlResources _openGlResources;

        private Font _font;
        private Color _background;
        /// <summary>
        /// Pixel width of the channel name from the last GDI+ measurement, or -1 when it must be
        /// measured again.
        /// </summary>
        private int _cachedTextWidth;
    }
}
