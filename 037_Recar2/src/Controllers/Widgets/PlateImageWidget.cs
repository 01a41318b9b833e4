using System;
using System.Drawing;
using Dalledor;
using Dalledor.GdiPlus;
using Dalledor.Widgets;
using Recar2.Algorithms;
using Recar2.Algorithms.Preprocessing;
using Recar2.Controls;
using Recar2.Core;

namespace Recar2.Controllers.Widgets
{
    /// <summary>
    /// Draws the last recognised plate of the attached channel with its stencil. The plate comes
    /// from the channel's recognitions or from <see cref="UpdatePlate"/>; blocked plates are drawn
    /// only while <see cref="ShowBlocked"/> is on.
    /// </summary>
    internal sealed class PlateImageWidget : VideoChannelWidgetBase
    {
        private readonly PlateImage _plateImage;
        private bool _showBlocked;
        private bool _isBlockedShown;

        public PlateImageWidget()
            : base(WidgetFlags.None)
        {
            _plateImage = new PlateImage { IsAutoResolveStencil = true };
            _plateImage.InvalidateRequired += OnPlateImageInvalidateRequired;
            HandlesMouseEvents = false;
        }

        /// <summary>
        /// Draw blocked plates too. Switching it off removes a blocked plate on display.
        /// </summary>
        public bool ShowBlocked
        {
            get => _showBlocked;
            set
            {
                if (_showBlocked != value)
                {
                    _showBlocked = value;
                    if (!value && _isBlockedShown)
                    {
                        ShowPlate(null, null, false);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the plate of <paramref name="decision"/>; null clears the widget. A blocked plate
        /// while <see cref="ShowBlocked"/> is off and a decision without number leave the plate on
        /// display as it is.
        /// </summary>
        public void UpdatePlate([CanBeNull] Decision decision)
        {
            if (decision == null)
            {
                ShowPlate(null, null, false);
            }
            else
            {
                ShowPlate(decision.Plate, decision.IsBlocked);
            }
        }

        private void ShowPlate([CanBeNull] Plate plate, bool isBlocked)
        {
            if (plate == null || plate.IsUndefined || (isBlocked && !ShowBlocked))
            {
                return;
            }

            ShowPlate(plate.Number, plate.Stencil, isBlocked);
        }

        private void ShowPlate(string number, string stencilId, bool isBlocked)
        {
            _isBlockedShown = isBlocked;
            _plateImage.StencilId = stencilId;
            _plateImage.Number = number;
        }

        protected override void AttachToVideoChannel(IVideoChannel videoChannel)
        {
            // As in DecisionInfoWidget: VideoView channels get no recognitions.
            if (videoChannel.Intended != ChannelIntend.VideoView)
                ((VideoChannel)videoChannel).NumberRecognized += OnVideoChannelNumberRecognized;

            base.AttachToVideoChannel(videoChannel);
        }

        protected override void DetachFromVideoChannel(IVideoChannel videoChannel)
        {
            if (videoChannel.Intended != ChannelIntend.VideoView)
                ((VideoChannel)videoChannel).NumberRecognized -= OnVideoChannelNumberRecognized;

            base.DetachFromVideoChannel(videoChannel);
        }

        private void OnVideoChannelNumberRecognized(object sender, RecognizedEventArgs args)
        {
            if (!args.Decision.HasValue)
            {
                return;
            }

            // The plate and the flag are read here, on the processing thread, while the decision
            // reference is alive; only they travel to the UI thread.
            var decision = args.Decision.Value;
            var plate = decision.Plate;
            var isBlocked = decision.IsBlocked;

            var hostControl = HostControl;
            if (hostControl == null || hostControl.IsDisposed)
            {
                return;
            }

            if (hostControl.InvokeRequired)
            {
                try
                {
                    hostControl.BeginInvoke(new Action<Plate, bool>(ShowPlate), plate, isBlocked);
                }
                catch (ObjectDisposedException)
                {
                    // The control was disposed after the check above.
                }
            }
            else
            {
                ShowPlate(plate, isBlocked);
            }
        }

        private void OnPlateImageInvalidateRequired(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            if (_plateImage.Number != null && Width > 0 && Height > 0
                && context is GdiPlusRenderContext gdiPlus)
            {
                _plateImage.Paint(gdiPlus.Graphics, new Rectangle(location, Size));
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _plateImage.InvalidateRequired -= OnPlateImageInvalidateRequired;
                _plateImage.Dispose();
            }
        }
    }
}
