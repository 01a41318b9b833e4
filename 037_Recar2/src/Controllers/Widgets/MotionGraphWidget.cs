using System.Drawing;
using Dalledor.GdiPlus;
using Dalledor.Widgets;
using Recar2.Algorithms;
using Recar2.Algorithms.UI.Video.Algorithm;
using Recar2.Core;

namespace Recar2.Controllers.Widgets
{
    /// <summary>
    /// Draws the motion detection graph of the attached channel's process unit over the video,
    /// half transparent, so the picture stays visible under it.
    /// </summary>
    internal sealed class MotionGraphWidget : VideoChannelWidgetBase
    {
        private const int GraphAlpha = 128;

        private MotionDetectionAlg _algorithm;
        private MotionDetectionAlgGraphRenderer _renderer;

        public MotionGraphWidget()
            : base(WidgetFlags.None)
        {
            HandlesMouseEvents = false;
        }

        protected override void DetachFromVideoChannel(IVideoChannel videoChannel)
        {
            ReleaseRenderer();
            base.DetachFromVideoChannel(videoChannel);
        }

        /// <summary>
        /// The channel's process unit is replaced when its configuration changes, so the renderer
        /// follows the motion algorithm of the current unit.
        /// </summary>
        private MotionDetectionAlgGraphRenderer GetRenderer()
        {
            var algorithm = (VideoChannel as VideoChannel)?.ProcessUnit?.MotionAlgorithm;
            if (!ReferenceEquals(algorithm, _algorithm))
            {
                ReleaseRenderer();
                if (algorithm != null)
                {
                    _renderer = new MotionDetectionAlgGraphRenderer(algorithm, GraphAlpha);
                    _algorithm = algorithm;
                }
            }

            return _renderer;
        }

        private void ReleaseRenderer()
        {
            _renderer?.Dispose();
            _renderer = null;
            _algorithm = null;
        }

        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            if (Width > 0 && Height > 0 && context is GdiPlusRenderContext gdiPlus)
            {
                GetRenderer()?.DrawGraph(gdiPlus.Graphics, new Rectangle(location, Size));
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            ReleaseRenderer();
        }
    }
}
