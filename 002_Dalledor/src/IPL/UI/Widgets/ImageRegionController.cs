/*
 * Wraps a RegionController so that callers read and write region vertices in image matrix
 * coordinates instead of screen coordinates. Setting Vertices stores the points in an
 * ImageRegionWidgetState, held by a MaintainRegionWidgetStateBehavior, and tries to apply them at
 * once. Applying converts matrix points to screen points through the hosting Image's
 * CoordConverter, and it succeeds only when the widget is hosted by an Image. The other properties
 * pass straight through to the RegionController.
 */
using System;
using System.Drawing;
using System.Linq;

using Dalledor.Imaging;
using Dalledor.Widgets;

namespace Dalledor.IPL.UI.Widgets
{
    /// <summary>
    /// Controls a <see cref="RegionWidget"/> over a widget hosting an <see cref="Dalledor.Imaging.Image"/> control.
    /// </summary>
    public sealed class ImageRegionController : IDisposable
    {
        private readonly MaintainRegionWidgetStateBehavior _state;
        private readonly RegionController _regionController;

        public RegionWidget Widget => _regionController.Widget;

        /// <summary>
        /// Gets or sets the vertices of the underlying region. The coordinates of the vertices are
        /// relative to the topmost image in a <see cref="WidgetHostControl"/> hosting the widget.
        /// </summary>
        public System.Drawing.Point[] Vertices
        {
            get
            {
                // While a stored state exists, its matrix points are returned exactly as they were
                // set, without any conversion.
                if (_state.State is ImageRegionWidgetState irws)
                {
                    return irws.Vertices;
                }
                // Without a stored state, the current screen vertices are converted back to matrix
                // points. The result is null when the widget is not hosted by an Image.
                if (Widget.HostControl is Dalledor.Imaging.Image image)
                {
                    var converter = image.CoordConverter;
                    return _regionController.Vertices
                        .Select(p => converter.ConvertScreenToMatrix(p))
                        .Select(p => new System.Drawing.Point(p.X, p.Y))
                        .ToArray();
                }
                return null;
            }
            set
            {
                // Null is accepted: on restore, the null-conditional turns it into null controller
                // vertices.
                _state.State = new ImageRegionWidgetState(_regionController, value);
                _state.TryRestoreState();
            }
        }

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

        public ImageRegionController(RegionWidgetFlags flags = RegionWidgetFlags.None)
        {
            _state = new MaintainRegionWidgetStateBehavior();
            _regionController = new RegionController(flags) { ShowVertices = false };
            _regionController.Widget.Behaviors.Add(new SyncBoundsToImageBehavior());
            // _state is the same behavior instance that the Vertices property reads and writes.
            _regionController.Widget.Behaviors.Add(_state);
        }

        public void Dispose()
        {
            _regionController.Dispose();
        }

        private sealed class ImageRegionWidgetState : IRegionWidgetState
        {
            private readonly RegionController _controller;

            public System.Drawing.Point[] Vertices { get; }

            public ImageRegionWidgetState(RegionController controller, System.Drawing.Point[] vertex)
            {
                Verify.Argument.IsNotNull(controller, nameof(controller));

                _controller = controller;
                Vertices = vertex;
            }

            public bool TryRestore()
            {
                // Returns false and leaves the controller's vertices unchanged while the host is
                // not an Image.
                if (_controller.Widget.HostControl is Dalledor.Imaging.Image image)
                {
                    var converter = image.CoordConverter;
                    _controller.Vertices = Vertices
                        ?.Select(p => converter.ConvertMatrixToScreen(new MatrixPoint(p.X, p.Y)))
                        .ToArray();
                    return true;
                }
                return false;
            }
        }
    }
}
