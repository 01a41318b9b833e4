/*
 * Labels each region vertex with its position as a share of the image size, shown as percentages.
 * The vertex's screen position is converted to matrix coordinates, divided by the image widget's
 * size and formatted with one decimal per axis.
 */
using System.Drawing;
using System.Globalization;
using Dalledor.Imaging;
using Dalledor.IPL.UI.Widgets;
using Dalledor.Widgets;
using Dalledor;
using Dalledor.Imaging.Widgets;
using Recar2.Algorithms.UI;

namespace Recar2.Algorithms.Extra.Widgets
{
    /// <summary>
    /// Контроллер вершин имеющий отображения в относительных координатах
    /// </summary>
    internal sealed class LabelImageRegionController : LabelRegionController
    {
        private readonly CoordConverter _coordConverter;
        private readonly ImageDataDisplayWidget _imageWidget;

        public LabelImageRegionController(RegionWidget rootWidget, ImageDataDisplayWidget imageWidget, CoordConverter coordConverter)
            : base(rootWidget)
        {
            Verify.Argument.IsNotNull(coordConverter, nameof(coordConverter));
            Verify.Argument.IsNotNull(imageWidget, nameof(imageWidget));

            _coordConverter = coordConverter;
            _imageWidget = imageWidget;
        }

        protected override string GetLabelText(VertexWidget widget)
        {
            var pos = GetRelationPos(widget.Position);

            // Positions outside 0..1 on an axis, off the image, show "-"; invariant culture keeps
            // a dot as separator.
            var posXStr = pos.X < 0 || pos.X > 1 ? "-" : pos.X.ToPercent().ToString("0.0", CultureInfo.InvariantCulture);
            var posYStr = pos.Y < 0 || pos.Y > 1 ? "-" : pos.Y.ToPercent().ToString("0.0", CultureInfo.InvariantCulture);

            return $"{posXStr}, {posYStr}";
        }

        private PointF GetRelationPos(Point point)
        {
            var translatePoint = _coordConverter.ConvertScreenToMatrix(point);

            // An empty image size would divide by zero, so the origin is returned instead.
            if (_imageWidget.ImageSize.IsEmpty)
                return PointF.Empty;

            // The float cast avoids integer division: x = 320 in a 640-wide image gives 0.5, not
            // 0.
            var posX = (float)translatePoint.X / _imageWidget.ImageSize.Width;
            var posY = (float)translatePoint.Y / _imageWidget.ImageSize.Height;
                
            return new(posX, posY);
        }
    }
}
