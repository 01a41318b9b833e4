#nullable enable
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.Widgets;
using Dalledor.IPL.UI.Widgets;
using Recar2.Algorithms.Extra.Widgets;
using RectangleD = Dalledor.Primitives.RectangleD;

namespace Recar2.Algorithms.UI
{
    /// <summary>
    /// Edits one plate size of the convenient algorithm: a rectangle over the image that the user
    /// resizes by its corners or moves, the width and height fields (percent of the image for a
    /// relative size, pixels for a pixel size), a label with the size in image pixels, and a
    /// small view of the image part under the rectangle. The plate is kept in the mode it was set
    /// with; the rectangle on screen is drawn from it whenever the view changes.
    /// </summary>
    internal sealed class PlateRegionController : IDisposable
    {
        private readonly UpdateTracker _updateTracker;
        private readonly CoordConverter _coordConverter;
        private readonly ImageDataDisplayWidget _plateImageWidget;
        private readonly Recar2.UI.NumericUpDown _txtWidth;
        private readonly Recar2.UI.NumericUpDown _txtHeight;
        private readonly Label _lblPixels;
        private readonly RegionController _regionController;
        private readonly MaintainRegionWidgetStateBehavior _state;
        private readonly EditablePlateBehavior _editable;
        private readonly MovableRegionBehavior _movable;
        private readonly PlateAsRegionWidgetState _plateState;

        private PlateSize? _plate;
        private Size _imageSize;
        private VertexWidget? _movingVertex;

        /// <summary>
        /// Raised when the user resizes (ShapeChanged) or moves (LocationChanged) the plate; setting
        /// it with <see cref="SetPlate"/> raises nothing.
        /// </summary>
        public event EventHandler<RegionChangedEventArgs>? PlateChanged;

        private void OnPlateChanged(RegionChangedEventArgs e)
        {
            PlateChanged?.Invoke(this, e);
        }

        public RegionWidget Widget => _regionController.Widget;

        /// <summary>
        /// The widget showing the image the plate is drawn over.
        /// </summary>
        public ImageDataDisplayWidget? ImageWidget
        {
            get => _imageWidget;
            set
            {
                if (!ReferenceEquals(_imageWidget, value))
                {
                    _imageWidget = value;
                    _state.TryRestoreState();
                }
            }
        }
        private ImageDataDisplayWidget? _imageWidget;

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

        /// <summary>
        /// Width to height in image pixels kept when the user edits the plate; 0 keeps none.
        /// </summary>
        public double Ratio { get; set; }

        public PlateRegionController([NotNull] UpdateTracker updateTracker, [NotNull] CoordConverter coordConverter,
            [NotNull] ImageDataDisplayWidget plateImageWidget, [NotNull] Recar2.UI.NumericUpDown txtWidth,
            [NotNull] Recar2.UI.NumericUpDown txtHeight, [NotNull] Label lblPixels)
        {
            Verify.Argument.IsNotNull(updateTracker, nameof(updateTracker));
            Verify.Argument.IsNotNull(coordConverter, nameof(coordConverter));
            Verify.Argument.IsNotNull(plateImageWidget, nameof(plateImageWidget));
            Verify.Argument.IsNotNull(txtWidth, nameof(txtWidth));
            Verify.Argument.IsNotNull(txtHeight, nameof(txtHeight));
            Verify.Argument.IsNotNull(lblPixels, nameof(lblPixels));

            _updateTracker = updateTracker;
            _coordConverter = coordConverter;
            _plateImageWidget = plateImageWidget;
            _txtWidth = txtWidth;
            _txtHeight = txtHeight;
            _lblPixels = lblPixels;
            _lblPixels.Text = string.Empty;

            _regionController = new RegionController(RegionWidgetFlags.None) { ShowVertices = true };
            _plateState = new PlateAsRegionWidgetState(this);
            _state = new MaintainRegionWidgetStateBehavior();
            _editable = new EditablePlateBehavior();
            _movable = new MovableRegionBehavior();

            // Subscribed before the behaviors are added, so the dragged vertex is known before the
            // editing behavior moves it.
            Widget.VertexMoved += OnWidgetVertexMoved;
            _editable.VertexMoved += OnEditableVertexMoved;
            _movable.Moved += OnRegionMoved;

            Widget.Behaviors.Add(new SyncBoundsToImageBehavior());
            Widget.Behaviors.Add(_state);
            Widget.Behaviors.Add(_editable);
            Widget.Behaviors.Add(_movable);

            _txtWidth.ValueChanged += OnSizeValueChanged;
            _txtHeight.ValueChanged += OnSizeValueChanged;
        }

        public void Dispose()
        {
            _txtWidth.ValueChanged -= OnSizeValueChanged;
            _txtHeight.ValueChanged -= OnSizeValueChanged;
            Widget.VertexMoved -= OnWidgetVertexMoved;
            _editable.VertexMoved -= OnEditableVertexMoved;
            _movable.Moved -= OnRegionMoved;
            _regionController.Dispose();
        }

        /// <summary>
        /// The plate in <paramref name="mode"/>; null when there is none yet, when a size typed in
        /// the fields is zero, or when it has to be turned into the other mode and no image size
        /// is known.
        /// </summary>
        public PlateSize? GetPlate(PlateSizeMode mode)
        {
            if (_plate == null)
                return null;

            var plate = _plate.Value;
            if (plate.Position.Width <= 0 || plate.Position.Height <= 0)
                return null;

            if (plate.Mode == mode)
                return plate;

            var pixels = ToPixels(plate);
            if (pixels == null)
                return null;

            return FromPixels(pixels.Value, mode);
        }

        public void SetPlate(PlateSize plate)
        {
            _plate = plate;
            _state.State = _plateState;
            _state.TryRestoreState();
            UpdatePlateViews();
        }

        /// <summary>
        /// Shows the new frame in the plate view; a new image size changes the plate in pixels, so
        /// the rectangle and the fields are drawn again.
        /// </summary>
        public void NotifyImageUpdated([NotNull] IReadOnlyReference<ImageData> image, bool imageSizeChanged)
        {
            Verify.Argument.IsNotNull(image, nameof(image));

            if (image.HasValue)
            {
                _imageSize = new Size(image.Value.Width, image.Value.Height);
                _plateImageWidget.UpdateImage(image);
            }
            else
            {
                _imageSize = Size.Empty;
                _plateImageWidget.Clear();
            }

            if (imageSizeChanged)
            {
                _state.State = _plateState;
                _state.TryRestoreState();
            }

            UpdatePlateViews();
        }

        #region Conversions

        /// <summary>
        /// The plate in image pixels; null for a relative plate while no image size is known.
        /// </summary>
        private RectangleD? ToPixels(PlateSize plate)
        {
            switch (plate.Mode)
            {
                case PlateSizeMode.Pixel:
                    return plate.Position;
                case PlateSizeMode.Relative:
                    if (_imageSize.Width <= 0 || _imageSize.Height <= 0)
                        return null;
                    var p = plate.Position;
                    return new RectangleD(p.X * _imageSize.Width, p.Y * _imageSize.Height,
                        p.Width * _imageSize.Width, p.Height * _imageSize.Height);
                default:
                    throw new ArgumentOutOfRangeException(nameof(plate));
            }
        }

        private PlateSize? FromPixels(RectangleD pixels, PlateSizeMode mode)
        {
            switch (mode)
            {
                case PlateSizeMode.Pixel:
                    return new PlateSize(mode, pixels);
                case PlateSizeMode.Relative:
                    if (_imageSize.Width <= 0 || _imageSize.Height <= 0)
                        return null;
                    return new PlateSize(mode, new RectangleD(pixels.X / _imageSize.Width, pixels.Y / _imageSize.Height,
                        pixels.Width / _imageSize.Width, pixels.Height / _imageSize.Height));
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode));
            }
        }

        /// <summary>
        /// The rectangle the vertices make, in image pixels; null without four vertices or a laid
        /// out image.
        /// </summary>
        private RectangleD? GetVerticesInPixels()
        {
            var vertices = _regionController.Vertices;
            if (vertices.Length != 4 || !IsViewReady())
                return null;

            var p1 = _coordConverter.ConvertScreenToMatrix(new Point(vertices.Min(p => p.X), vertices.Min(p => p.Y)));
            var p2 = _coordConverter.ConvertScreenToMatrix(new Point(vertices.Max(p => p.X), vertices.Max(p => p.Y)));
            return RectangleD.FromLTRB(p1.X, p1.Y, p2.X, p2.Y);
        }

        private bool IsViewReady()
        {
            if (ImageWidget == null)
                return false;

            var bounds = ImageWidget.ImageRenderTargetBounds;
            return bounds.Width > 0 && bounds.Height > 0;
        }

        #endregion

        #region Views

        private void UpdatePlateViews()
        {
            using (_updateTracker.BeginUpdate())
            {
                if (_plate == null)
                    return;

                var plate = _plate.Value;
                switch (plate.Mode)
                {
                    case PlateSizeMode.Relative:
                        SetValue(_txtWidth, ToPercent(plate.Position.Width));
                        SetValue(_txtHeight, ToPercent(plate.Position.Height));
                        break;
                    case PlateSizeMode.Pixel:
                        SetValue(_txtWidth, (decimal)plate.Position.Width);
                        SetValue(_txtHeight, (decimal)plate.Position.Height);
                        break;
                }

                var pixels = ToPixels(plate);
                if (pixels != null)
                {
                    var rect = Rectangle.Round(new RectangleF((float)pixels.Value.X, (float)pixels.Value.Y,
                        (float)pixels.Value.Width, (float)pixels.Value.Height));
                    _lblPixels.Text = $"{rect.Width} x {rect.Height}";
                    _plateImageWidget.ImageRenderBounds = rect.Width > 0 && rect.Height > 0 ? rect : (Rectangle?)null;
                }
                else
                {
                    _lblPixels.Text = string.Empty;
                    _plateImageWidget.ImageRenderBounds = null;
                }
            }
        }

        private static decimal ToPercent(double value)
        {
            return System.Math.Min(1.0, System.Math.Max(0.0, value)).ToPercent();
        }

        /// <summary>
        /// The field takes the value rounded to its decimal places and kept within its range.
        /// </summary>
        private static void SetValue(Recar2.UI.NumericUpDown field, decimal value)
        {
            value = decimal.Round(value, field.DecimalPlaces);
            field.Value = System.Math.Min(field.Maximum, System.Math.Max(field.Minimum, value));
        }

        #endregion

        #region Handlers

        private void OnWidgetVertexMoved(object? sender, VertexMovedEventArgs e)
        {
            _movingVertex = sender as VertexWidget;
        }

        private void OnEditableVertexMoved(object? sender, EventArgs e)
        {
            var pixels = GetVerticesInPixels();
            if (_plate == null || pixels == null)
                return;

            var rect = pixels.Value;
            if (Ratio > 0)
            {
                // The corner opposite the dragged one stays where it is; the height follows the
                // width.
                var vertices = Widget.Vertices;
                int index = _movingVertex != null ? vertices.ToList().IndexOf(_movingVertex) : -1;
                double height = System.Math.Round(rect.Width / Ratio);
                bool top = index >= 0 && vertices[index].Position.Y <= vertices[(index + 2) % vertices.Count].Position.Y;
                rect = top
                    ? new RectangleD(rect.X, rect.Bottom - height, rect.Width, height)
                    : new RectangleD(rect.X, rect.Y, rect.Width, height);
            }

            var plate = FromPixels(rect, _plate.Value.Mode);
            if (plate == null)
                return;

            _plate = plate;
            _state.State = _plateState;
            _state.TryRestoreState();
            UpdatePlateViews();
            OnPlateChanged(RegionChangedEventArgs.ForShapeChanged);
        }

        private void OnRegionMoved(object? sender, EventArgs e)
        {
            var pixels = GetVerticesInPixels();
            if (_plate == null || pixels == null)
                return;

            var moved = FromPixels(pixels.Value, _plate.Value.Mode);
            if (moved == null)
                return;

            // Only the location is taken from the screen, so moving never changes the size.
            var position = _plate.Value.Position;
            _plate = new PlateSize(_plate.Value.Mode,
                new RectangleD(moved.Value.Position.X, moved.Value.Position.Y, position.Width, position.Height));
            _state.State = _plateState;
            UpdatePlateViews();
            OnPlateChanged(RegionChangedEventArgs.ForLocationChanged);
        }

        private void OnSizeValueChanged(object? sender, EventArgs e)
        {
            if (_updateTracker.IsUpdating || _plate == null)
                return;

            var plate = _plate.Value;
            double width, height;
            switch (plate.Mode)
            {
                case PlateSizeMode.Relative:
                    width = (double)_txtWidth.Value / 100;
                    height = (double)_txtHeight.Value / 100;
                    break;
                case PlateSizeMode.Pixel:
                    width = (double)_txtWidth.Value;
                    height = (double)_txtHeight.Value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (Ratio > 0)
            {
                // The ratio is in image pixels, so a relative plate needs the image size for it.
                double scale = plate.Mode == PlateSizeMode.Relative
                    ? (_imageSize.Height > 0 ? (double)_imageSize.Width / _imageSize.Height : 0)
                    : 1;
                if (scale > 0)
                {
                    if (ReferenceEquals(sender, _txtWidth))
                        height = width * scale / Ratio;
                    else
                        width = height * Ratio / scale;
                }
            }

            // The plate keeps its centre.
            var position = plate.Position;
            double x = System.Math.Max(0, position.X + (position.Width - width) / 2);
            double y = System.Math.Max(0, position.Y + (position.Height - height) / 2);
            _plate = new PlateSize(plate.Mode, new RectangleD(x, y, width, height));

            _state.State = _plateState;
            _state.TryRestoreState();
            UpdatePlateViews();
            OnPlateChanged(RegionChangedEventArgs.ForShapeChanged);
        }

        #endregion

        /// <summary>
        /// Draws the rectangle from the controller's plate; false while the plate can't be put in
        /// pixels or the image is not laid out, so it is drawn later.
        /// </summary>
        private sealed class PlateAsRegionWidgetState : IRegionWidgetState
        {
            private readonly PlateRegionController _controller;

            public PlateAsRegionWidgetState(PlateRegionController controller)
            {
                _controller = controller;
            }

            public bool TryRestore()
            {
                var controller = _controller;
                if (controller._plate == null || !controller.IsViewReady())
                    return false;

                var pixels = controller.ToPixels(controller._plate.Value);
                if (pixels == null)
                    return false;

                var r = pixels.Value;
                var converter = controller._coordConverter;
                var p1 = converter.ConvertMatrixToScreen(new MatrixPoint((int)r.X, (int)r.Y), TrackerHit.TopLeft);
                var p2 = converter.ConvertMatrixToScreen(new MatrixPoint((int)r.Right, (int)r.Bottom), TrackerHit.TopLeft);

                controller._regionController.Vertices = new[]
                {
                    new Point(p1.X, p1.Y),
                    new Point(p2.X, p1.Y),
                    new Point(p2.X, p2.Y),
                    new Point(p1.X, p2.Y)
                };

                return true;
            }
        }
    }
}
