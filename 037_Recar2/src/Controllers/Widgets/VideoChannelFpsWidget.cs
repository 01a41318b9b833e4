/*
 * Shows the attached channel's frame rate through a child FPS widget that fills this widget, and
 * passes Font and Background straight to that child. Attaching hands the channel's FPS counter to
 * the child and detaching clears it, both before the base class runs.
 */
using System.Drawing;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.Imaging;
using Dalledor.Imaging.Widgets;
using Dalledor.Widgets;
using Recar2.Core;

namespace Recar2.Controllers.Widgets
{
    internal class VideoChannelFpsWidget : VideoChannelWidgetBase
    {
        public VideoChannelFpsWidget()
            : base(WidgetFlags.None)
        {
            _fpsWidget = new FpsWidget
            {
                Layout = new WidgetLayout {Dock = System.Windows.Forms.DockStyle.Fill},
                Parent = this,
            };

            Size = DpiConverter.DefaultToCurrent.Rescale(new Size(45, 20));
            HandlesMouseEvents = false;
        }

        public Font Font
        {
            get => _fpsWidget.Font;
            set => _fpsWidget.Font = value;
        }

        public Color Background
        {
            get => _fpsWidget.Background;
            set => _fpsWidget.Background = value;
        }

        protected override void AttachToVideoChannel(IVideoChannel videoChannel)
        {
            // Casts to the concrete VideoChannel, so attaching any other IVideoChannel
            // implementation throws InvalidCastException.
            _fpsWidget.FpsCounter = ((VideoChannel)videoChannel).FpsCounter;
            base.AttachToVideoChannel(videoChannel);
        }

        protected override void DetachFromVideoChannel(IVideoChannel videoChannel)
        {
            _fpsWidget.FpsCounter = null;
            base.DetachFromVideoChannel(videoChannel);
        }

        private FpsWidget _fpsWidget;
    }
}
