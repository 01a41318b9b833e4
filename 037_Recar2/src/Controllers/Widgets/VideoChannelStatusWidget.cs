/*
 * Groups three status widgets in one row: recognition stage, frame queue and dropped frames. The
 * widget starts hidden. The constructor places the children left to right with a DPI-scaled gap,
 * then sizes itself to their total width and the tallest height. A channel set on this widget
 * reaches each child that derives from VideoChannelWidgetBase through the base setter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Widgets;

namespace Recar2.Controllers.Widgets
{
    internal class VideoChannelStatusWidget : VideoChannelWidgetBase
    {
        public VideoChannelStatusWidget()
            : base(WidgetFlags.None)
        {
            IsVisible = false;

            var spacing = DpiConverter.DefaultToCurrent.RescaleX(5);
            var maxHeight = 0;

            int w = 0, x = 0;

            // Anchored on all four sides, the recognition widget stretches with this widget, while
            // the two right-anchored widgets keep their distance from the right edge.
            _recognitionStatus = new RecognitionStatusWidget
            {
                Location = new Point(x, 0),
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
                }
            };

            // w holds the next child's X: with a 100-pixel recognition widget and a 5-pixel gap,
            // the frame queue widget starts at 105.
            w += _recognitionStatus.Width + spacing;
            maxHeight = Math.Max(maxHeight, _recognitionStatus.Height);

            _frameQueueStatus = new FrameQueueStatusWidget
            {
                Location = new Point(w, 0),
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right
                }
            };

            w += _frameQueueStatus.Width + spacing;
            maxHeight = Math.Max(maxHeight, _frameQueueStatus.Height);

            _droppedFramesStatus = new DroppedFramesStatusWidget
            {
                Location = new Point(w, 0),
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right
                }
            };

            w += _droppedFramesStatus.Width + spacing;
            maxHeight = Math.Max(maxHeight, _droppedFramesStatus.Height);

            // Subtracts the gap added after the last child, so the width ends at the
            // dropped-frames widget's right edge.
            Size = new Size(w - spacing, maxHeight);

            Children.Add(_recognitionStatus);
            Children.Add(_frameQueueStatus);
            Children.Add(_droppedFramesStatus);

            HandlesMouseEvents = false;
        }

        private readonly RecognitionStatusWidget _recognitionStatus;
        private readonly FrameQueueStatusWidget _frameQueueStatus;
        private readonly DroppedFramesStatusWidget _droppedFramesStatus;
    }
}
