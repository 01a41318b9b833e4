/*
 * Exposes a region widget whose vertices are read and written in image matrix coordinates while
 * the widget works in screen coordinates. A set stores the points in an ImageRegionWidgetState
 * held by the state behavior and immediately tries to restore them. A get returns those stored
 * points while that state is in place; otherwise it converts the controller's current screen
 * vertices through Image.CoordConverter. Appearance properties pass straight to the wrapped
 * RegionController.
 */
namespace Recar2.Algorithms.Extra.Widgets;

using System;
using System.Drawing;
using System.Linq;
using Dalledor;
using Dalledor.Imaging;
using Dalledor.IPL.UI.Widgets;
using Dalledor.Widgets;
using Image = Dalledor.Imaging.Image;

public sealed class ImageRegionController : IDisposable
{
    private readonly MaintainRegionWidgetStateBehavior _state;
    private readonly RegionController _regionController;

    public RegionWidget Widget => _regionController.Widget;

    [CanBeNull]
    public Point[] Vertices
    {
        get
        {
            if (_state.State is ImageRegionWidgetState imageRegionWidgetState)
                return imageRegionWidgetState.Vertices;

            // Without an Image there is no converter, so null is returned.
            if (Image == null)
                return null;

            var coordConverter = Image.CoordConverter;

            // The converted matrix points are copied into plain Points for callers.
            return _regionController.Vertices
                .Select(p => coordConverter.ConvertScreenToMatrix(p))
                .Select(p => new Point(p.X, p.Y))
                .ToArray();
        }

        set
        {
            _state.State = new ImageRegionWidgetState(_regionController, value);
            _state.TryRestoreState();
        }
    }

    public Image Image { get; set; }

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

    public ImageRegionController()
    {
        _state = new MaintainRegionWidgetStateBehavior();

        // Vertex markers start hidden; ShowVertices can turn them on.
        _regionController = new RegionController(RegionWidgetFlags.None)
        {
            ShowVertices = false
        };

        Widget.Behaviors.Add(new SyncBoundsToImageBehavior());
        Widget.Behaviors.Add(_state);
    }

    public void Dispose()
    {
        // Only the wrapped controller is disposed here.
        _regionController.Dispose();
    }

    sealed class ImageRegionWidgetState : IRegionWidgetState
    {
        [NotNull]
        private readonly RegionController _controller;

        public ImageRegionWidgetState(RegionController controller, Point[] vertex)
        {
            Verify.Argument.IsNotNull(controller, nameof(controller));

            _controller = controller;
            Vertices = vertex;
        }

        public Point[] Vertices { get; }

        public bool TryRestore()
        {
            // Restoring uses the host control's converter, not the Image property, and returns
            // false until the widget is hosted by an Image.
            if (_controller.Widget.Host?.Control is not Image image)
                return false;

            var converter = image.CoordConverter;
            // A null vertex array is passed on as null, not as an empty array.
            _controller.Vertices = Vertices?
                .Select(p => converter.ConvertMatrixToScreen(new MatrixPoint(p.X, p.Y), TrackerHit.None))
                .ToArray();

            return true;
        }
    }
}
