/*
 * Keeps a polygon region of interest over an image display widget and moves it between two forms:
 * an area in fractions of the image's render bounds, and pixel vertices on the region controller.
 * SetArea stores the area as a state object on the state behavior and asks that behavior to apply
 * it. GetArea returns that stored area when it is the current state, and otherwise rebuilds
 * fractions from the pixel vertices. Vertex drags reach callers as RegionChanged.
 */
#nullable enable
using System;
using System.Drawing;
using System.Linq;
using Dalledor;
using Dalledor.Imaging.Widgets;
using Dalledor.IPL.Primitives;
using Dalledor.IPL.UI.Widgets;
using RegionController = Dalledor.IPL.UI.Widgets.RegionController;

namespace Recar2.Algorithms.UI
{
    public class RoiRegionController : IDisposable
    {
        private readonly RegionController _regionController;
        /// <summary>
        /// Holds the area given to SetArea, so GetArea can return it without any pixel rounding.
        /// </summary>
        private readonly MaintainRegionWidgetStateBehavior _state;

        public event EventHandler? RegionChanged;

        private void OnRegionChanged(EventArgs e)
        {
            RegionChanged?.Invoke(this, e);
        }

        public RegionWidget Widget => _regionController.Widget;

        [CanBeNull]
        public ImageDataDisplayWidget? ImageWidget { get; set; }

        public bool IsVisible
        {
            get => _regionController.IsVisible;
            set => _regionController.IsVisible = value;
        }

        public Color Color
        {
            get => _regionController.Color;
            set => _regionController.Color = value;
        }

        public string Text
        {
            get => _regionController.Text;
            set => _regionController.Text = value;
        }

        public bool ShowVertices
        {
            get => _regionController.ShowVertices;
            set => _regionController.ShowVertices = value;
        }

        public RoiRegionController()
        {
            // In this class, RegionChanged is raised only when the editable polygon reports a
            // moved vertex.
            var editablePolygon = new EditablePolygonBehavior();
            _state = new MaintainRegionWidgetStateBehavior();
            editablePolygon.VertexMoved += OnVertexMoved;

            _regionController = new RegionController(RegionWidgetFlags.None);
            _regionController.Widget.Behaviors.Add(new SyncBoundsToImageBehavior());
            _regionController.Widget.Behaviors.Add(_state);
            _regionController.Widget.Behaviors.Add(editablePolygon);
        }

        public void Dispose()
        {
            _regionController.Dispose();
        }

        public AreaF GetArea()
        {
            // An area stored by SetArea is returned as given, even if its vertices were never
            // placed because the bounds were empty at that time.
            if (_state.State is AreaAsRegionWidgetState area)
            {
                return area.Area;
            }

            // With no image widget there are no bounds to divide by, so an empty area is returned.
            if (ImageWidget == null)
            {
                return new AreaF();
            }

            Rectangle viewRect = ImageWidget.ImageRenderTargetBounds;

            // Each vertex becomes a fraction of the render bounds: with bounds (100, 50, 200,
            // 100), vertex (150, 100) gives (0.25, 0.5).
            var result = new AreaF(_regionController.Vertices.Select(p => new Dalledor.Primitives.PointF(
                                                                               (float)(p.X - viewRect.X) / viewRect.Width,
                                                                               (float)(p.Y - viewRect.Y) / viewRect.Height))
                                                    .ToArray());

            return result;
        }

        public void SetArea(AreaF area)
        {
            // Without an image widget the call does nothing and the previous state stays in place.
            if (ImageWidget == null)
            {
                return;
            }

            // The state is set before the restore, so GetArea returns this area whether or not the
            // restore could place vertices.
            _state.State = new AreaAsRegionWidgetState(_regionController, ImageWidget, area);
            _state.TryRestoreState();
        }

        private void OnVertexMoved(object? sender, EventArgs e)
        {
            OnRegionChanged(e);
        }

        private sealed class AreaAsRegionWidgetState : IRegionWidgetState
        {
            [NotNull] private readonly RegionController _controller;
            [NotNull] private readonly ImageDataDisplayWidget _imageWidget;

            public AreaAsRegionWidgetState(RegionController controller, ImageDataDisplayWidget imageWidget, AreaF area)
            {
                Verify.Argument.IsNotNull(controller, nameof(controller));
                Verify.Argument.IsNotNull(imageWidget, nameof(imageWidget));

                _controller = controller;
                _imageWidget = imageWidget;
                Area = area;
            }

            public AreaF Area { get; }

            public bool TryRestore()
            {
                Rectangle viewRect = _imageWidget.ImageRenderTargetBounds;
                // Empty bounds cannot place vertices, so the restore reports failure and leaves
                // the vertices unchanged.
                if (viewRect.Width <= 0 || viewRect.Height <= 0)
                {
                    return false;
                }

                // This is the reverse of GetArea: (0.25, 0.5) on bounds (100, 50, 200, 100) gives
                // (150, 100). The int cast drops fractions, so 0.999 × 200 = 199.8 becomes 199.
                _controller.Vertices = Area.Points.Select(p => new Point(viewRect.X + (int)(p.X * viewRect.Width),
                                                                          viewRect.Y + (int)(p.Y * viewRect.Height)))
                                           .ToArray();

                return true;
            }
        }
    }
}
