using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.IPL.UI.Widgets;
using Dalledor.Widgets;

namespace Recar2.Algorithms.Extra.Widgets
{
    /// <summary>
    /// Shows a text label beside each visible vertex of a region widget; a derived class tells the
    /// text of a vertex. The labels are drawn by a widget added to the region widget, and are
    /// redrawn whenever the region is.
    /// </summary>
    public abstract class LabelRegionController : IDisposable
    {
        private readonly RegionWidget _regionWidget;
        private readonly LabelsWidget _labelsWidget;
        private bool _isInvalidating;

        protected LabelRegionController(RegionWidget regionWidget)
        {
            Verify.Argument.IsNotNull(regionWidget, nameof(regionWidget));

            _regionWidget = regionWidget;
            _labelsWidget = new LabelsWidget(this)
            {
                Layout = new WidgetLayout { Dock = DockStyle.Fill }
            };
            _regionWidget.Children.Add(_labelsWidget);
            _regionWidget.Invalidated += OnRegionWidgetInvalidated;
        }

        protected RegionWidget RegionWidget => _regionWidget;

        /// <summary>
        /// The text shown beside <paramref name="widget"/>.
        /// </summary>
        protected abstract string GetLabelText(VertexWidget widget);

        public void Dispose()
        {
            _regionWidget.Invalidated -= OnRegionWidgetInvalidated;
            _regionWidget.Children.Remove(_labelsWidget);
        }

        private void OnRegionWidgetInvalidated(object sender, WidgetInvalidatedEventArgs e)
        {
            // The labels widget's own invalidation comes back through the region widget.
            if (_isInvalidating)
                return;

            _isInvalidating = true;
            try
            {
                _labelsWidget.Invalidate();
            }
            finally
            {
                _isInvalidating = false;
            }
        }

        private sealed class LabelsWidget : Widget
        {
            private readonly LabelRegionController _controller;

            public LabelsWidget(LabelRegionController controller) : base(WidgetFlags.Visible)
            {
                _controller = controller;
                HandlesMouseEvents = false;
            }

            protected override void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
            {
                var region = _controller._regionWidget;
                var font = SystemFonts.DefaultFont;

                foreach (VertexWidget vertex in region.Vertices)
                {
                    if (!vertex.IsVisible)
                        continue;

                    var text = _controller.GetLabelText(vertex);
                    if (string.IsNullOrEmpty(text))
                        continue;

                    // Vertices are in the region widget's coordinates, as this widget fills it; the
                    // text sits below and to the right of the vertex marker.
                    var point = new Point(location.X + vertex.Position.X + region.PointSize / 2,
                        location.Y + vertex.Position.Y + region.PointSize / 2);
                    TextRenderer.DrawText(graphics, text, font, point, region.Color, TextFormatFlags.NoPadding);
                }
            }
        }
    }
}
