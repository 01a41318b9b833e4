/*
 * Builds the overlay layer drawn over one video channel. It docks a motion graph across the whole
 * area and places a status widget, a plate image, decision info, an FPS readout, a channel name
 * label and video source controls, each anchored to an edge. Positions computed in the constructor
 * come from the widget's current size; the anchors carry them through later resizes. OnSizeChanged
 * and the plate image's visibility event recompute the plate size and the decision info box. The
 * mouse-over state and VideoSourceWidgetsVisibility together decide whether the video source
 * controls are shown.
 */
namespace Recar2.Controllers.Widgets
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Dalledor;
    using Dalledor.Framework;
    using Dalledor.GdiPlus;
    using Dalledor.Video.Interactive;
    using Dalledor.Widgets;
    using Recar2.Core.UI;

    internal sealed class VideoOverlaysWidget : VideoChannelWidgetBase
    {
        /// <summary>
        /// Backing field for VideoSourceWidgetsVisibility; the constructor sets it to OnHover.
        /// </summary>
        private OverlayVisibility _videoSourceWidgetsVisibility;

        public VideoOverlaysWidget() : base(WidgetFlags.None)
        {
            Layout = new WidgetLayout { Dock = DockStyle.Fill };
            _videoSourceWidgetsVisibility = OverlayVisibility.OnHover;

            // rh is a 5x5 margin rescaled from default to current DPI, used to inset the corner
            // widgets from the edges.
            var rh = DpiConverter.DefaultToCurrent.Rescale(new Size(5, 5));
            VideoChannelStatus = new VideoChannelStatusWidget
            {
                Layout = new WidgetLayout { Anchor = AnchorStyles.Bottom | AnchorStyles.Right }
            };
            // Puts the status widget in the bottom-right corner, inset by the margin; the
            // Bottom|Right anchor keeps it there as the widget resizes.
            VideoChannelStatus.Location = new Point(
                (Width - VideoChannelStatus.Width) - rh.Width,
                (Height - VideoChannelStatus.Height) - rh.Height);

            PlateImage = new PlateImageWidget { Location = new Point(15, 18) };
            // The decision info box sits directly below the plate image only while the plate is
            // visible, so it must move whenever that visibility flips.
            PlateImage.IsVisibleChanged += (sender, args) =>
                {
                    DecisionInfo.Location = GetDecisionInfoLocation();
                };

            // Anchored on all four sides so it stretches with the widget; OnSizeChanged also sets
            // its size to the full widget size.
            DecisionInfo = new DecisionInfoWidget
            {
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
                }
            };

            Fps = new VideoChannelFpsWidget
            {
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Bottom | AnchorStyles.Left
                }
            };
            // Bottom-left corner, inset by the same DPI-scaled margin.
            Fps.Location = new Point(rh.Width, (Height - Fps.Height) - rh.Height);

            VideoChannelName = new VideoChannelNameLabelWidget
            {
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
                },
                Width = Width
            };

            VideoSourceControls = new InteractiveVideoSourceWidget
            {
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Right
                }
            };
            // The controls' size can change after construction, so they are placed in the
            // top-right corner from this handler rather than here.
            VideoSourceControls.SizeChanged += OnVideoSourceControlsSizeChanged;

            // Children are added in this order, with the docked motion graph first.
            MotionGraph = new MotionGraphWidget { Layout = new WidgetLayout { Dock = DockStyle.Fill } };
            Children.Add(MotionGraph);
            Children.Add(VideoChannelStatus);
            Children.Add(PlateImage);
            Children.Add(DecisionInfo);
            Children.Add(Fps);
            Children.Add(VideoChannelName);
            Children.Add(VideoSourceControls);
        }

        private void OnVideoSourceControlsSizeChanged(object sender, EventArgs e)
        {
            var controlsSize = VideoSourceControls.Size;
            // A zero or negative size gives no usable position, so placement waits for a real
            // size.
            if (controlsSize.Width <= 0 || controlsSize.Height <= 0)
                return;

            var rh = DpiConverter.DefaultToCurrent.Rescale(new Size(5, 5));
            // Right-aligns the controls: for a 400-wide widget, 60-wide controls and a 5 px
            // margin, X = 400 - 60 - 5 = 335 and Y = 5.
            VideoSourceControls.Location = new Point(
                (Width - controlsSize.Width) - rh.Width,
                rh.Height);
        }

        [NotNull]
        public VideoChannelStatusWidget VideoChannelStatus { get; }
        [NotNull]
        public PlateImageWidget PlateImage { get; }
        [NotNull]
        public DecisionInfoWidget DecisionInfo { get; }
        [NotNull]
        public VideoChannelFpsWidget Fps { get; }
        [NotNull]
        public VideoChannelNameLabelWidget VideoChannelName { get; }
        [NotNull]
        public InteractiveVideoSourceWidget VideoSourceControls { get; }
        [NotNull]
        public MotionGraphWidget MotionGraph { get; }

        public OverlayVisibility VideoSourceWidgetsVisibility
        {
            get
            {
                return _videoSourceWidgetsVisibility;
            }
            set
            {
                // Setting the same value again changes nothing and leaves the controls' visibility
                // as it is.
                if (_videoSourceWidgetsVisibility == value)
                    return;

                _videoSourceWidgetsVisibility = value;
                switch (value)
                {
                    case OverlayVisibility.Always:
                        VideoSourceControls.IsVisible = true;
                        break;
                    case OverlayVisibility.Never:
                        VideoSourceControls.IsVisible = false;
                        break;
                    case OverlayVisibility.OnHover:
                        // OnHover copies the current mouse state; OnIsMouseOverChanged keeps it
                        // updated afterwards.
                        VideoSourceControls.IsVisible = IsMouseOver;
                        break;
                }
            }
        }

        private Size GetPlateImageSize()
        {
            var semiWidth = 120;
            // At 360 px or wider the plate takes a third of the width, otherwise half; both
            // branches keep a 4.75:1 aspect. Example: width 570 gives 190x40, width 285 gives
            // 142x30.
            if (Width >= semiWidth * 3)
                return new Size(Width / 3, (int)(Width / 14.25));

            return new Size(Width / 2, (int)(Width / 9.5));
        }

        private Point GetDecisionInfoLocation()
        {
            // With the plate hidden the decision info takes the plate's own corner.
            if (!PlateImage.IsVisible)
                return new Point(PlateImage.Location.X, PlateImage.Location.Y);

            // A 2 px gap separates the decision info from the plate's bottom edge.
            return new Point(PlateImage.Location.X, PlateImage.Location.Y + PlateImage.Size.Height + 2);
        }

        private Size GetDecisionInfoSize()
        {
            return new Size(Width, Height);
        }

        protected override void OnIsMouseOverChanged(EventArgs e)
        {
            if (VideoSourceWidgetsVisibility == OverlayVisibility.OnHover)
                VideoSourceControls.IsVisible = IsMouseOver;

            base.OnIsMouseOverChanged(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The plate size is set first because GetDecisionInfoLocation reads PlateImage.Size.
            PlateImage.Size = GetPlateImageSize();
            DecisionInfo.Location = GetDecisionInfoLocation();
            DecisionInfo.Size = GetDecisionInfoSize();

            base.OnSizeChanged(e);
        }
    }
}
