using System.Drawing;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Converts <see cref="T:System.Drawing.Point"/> between screen and matrix coords.
    /// </summary>
    public sealed class CoordConverter
    {
        private readonly Scale _scaleX = new Scale();
        private readonly Scale _scaleY = new Scale();
        private Rectangle _screenRect;
        private Rectangle _matrixRect;

        /// <summary>
        /// Initializes a new instance of the <see cref="CoordConverter"/> class.
        /// </summary>
        public CoordConverter() : this(default(Rectangle), default(Rectangle))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CoordConverter"/> class.
        /// </summary>
        /// <param name="screenRect">The screen rectangle.</param>
        /// <param name="matrixRect">The view matrix.</param>
        public CoordConverter(Rectangle screenRect, Rectangle matrixRect)
        {
            _screenRect = screenRect;
            _matrixRect = matrixRect;
        }

        /// <summary>
        /// Updates the converter coords with new values.
        /// </summary>
        /// <param name="screenRect">The screen rectangle.</param>
        /// <param name="viewMatrix">The view matrix.</param>
        public void Update(Rectangle screenRect, Rectangle viewMatrix)
        {
            _screenRect = screenRect;
            _matrixRect = viewMatrix;
        }

        /// <summary>
        /// Converts coords from screen to matrix datum.
        /// </summary>
        /// <param name="p">The point.</param>
        /// <returns>
        /// Matrix point.
        /// </returns>
        public MatrixPoint ConvertScreenToMatrix(Point p)
        {
            // Uses the first screen pixel covered by the matrix cell, not its center, so a point
            // on a cell's left edge maps to that cell.
            return new MatrixPoint(ConvertScreenToMatrixX(p.X).Left, ConvertScreenToMatrixY(p.Y).Left);
        }

        /// <summary>
        /// Converts coords from screen rectangle to matrix size datum.
        /// </summary>
        /// <param name="p1">First point.</param>
        /// <param name="p2">Second point.</param>
        /// <returns>
        /// Matrix size.
        /// </returns>
        public SizeF ConvertScreenToMatrix(Point p1, Point p2)
        {
            // Each screen point is first snapped to the matrix cell it falls in, then that cell is
            // mapped back to its screen span to measure how much of the end cells lies inside the
            // drag.
            int x1 = ConvertScreenToMatrixX(p1.X).Center;
            int y1 = ConvertScreenToMatrixY(p1.Y).Center;
            int x2 = ConvertScreenToMatrixX(p2.X).Center;
            int y2 = ConvertScreenToMatrixY(p2.Y).Center;

            Interval mx1 = ConvertMatrixToScreenX(x1);
            Interval my1 = ConvertMatrixToScreenY(y1);
            Interval mx2 = ConvertMatrixToScreenX(x2);
            Interval my2 = ConvertMatrixToScreenY(y2);

            // Width is fractional: whole cells strictly between the ends plus the covered share of
            // each end cell. Example: each cell is 4 screen pixels, p1.X=1 in cell 0 (0..3),
            // p2.X=10 in cell 2 (8..11): 2-0-1 + (3-1+0.5)/4 + (10-8+0.5)/4 = 1+0.625+0.625 =
            // 2.25.
            double w = 0;
            // Equal X gives zero width; a leftward drag gives a negative width, measured from the
            // opposite cell edges.
            if (p1.X < p2.X)
                w = x2 - x1 - 1 + (mx1.Right - p1.X + 0.5) / (mx1.Right - mx1.Left + 1) + (p2.X - mx2.Left + 0.5) / (mx2.Right - mx2.Left + 1);
            else if (p1.X > p2.X)
                w = -(x1 - x2 - 1 + (p1.X - mx1.Left + 0.5) / (mx1.Right - mx1.Left + 1) + (mx2.Right - p2.X + 0.5) / (mx2.Right - mx2.Left + 1));

            double h = 0;
            if (p1.Y < p2.Y)
                h = y2 - y1 - 1 + (my1.Right - p1.Y + 0.5) / (my1.Right - my1.Left + 1) + (p2.Y - my2.Left + 0.5) / (my2.Right - my2.Left + 1);
            else if (p1.Y > p2.Y)
                h = -(y1 - y2 - 1 + (p1.Y - my1.Left + 0.5) / (my1.Right - my1.Left + 1) + (my2.Right - p2.Y + 0.5) / (my2.Right - my2.Left + 1));

            // The sign carries the drag direction, so callers can tell which way the frame was
            // pulled.
            return new SizeF((float)w, (float)h);
        }

        /// <summary>
        /// Converts coords from screen rectangle to matrix rectangle datum.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <returns>
        /// Matrix rectangle.
        /// </returns>
        public Rectangle ConvertScreenToMatrix(Rectangle rect)
        {
            // Right and Bottom are exclusive, so the far corner maps to the cell just past the
            // rectangle and the difference is the cell count.
            MatrixPoint p = ConvertScreenToMatrix(new Point(rect.Left, rect.Top));
            MatrixPoint q = ConvertScreenToMatrix(new Point(rect.Right, rect.Bottom));
            return new Rectangle(p.X, p.Y, q.X - p.X, q.Y - p.Y);
        }

        /// <summary>
        /// Converts coords from matrix to screen datum.
        /// </summary>
        /// <param name="p">The <see cref="MatrixPoint"/>.</param>
        /// <param name="hit">Choice of x and y from left to right (default is the center).</param>
        /// <returns>
        /// Screen point.
        /// </returns>
        public Point ConvertMatrixToScreen(MatrixPoint p, TrackerHit hit = TrackerHit.None)
        {
            // In a zoomed-in view one matrix cell spans several screen pixels; hit picks which
            // edge of that span is returned.
            Interval x = ConvertMatrixToScreenX(p.X);
            Interval y = ConvertMatrixToScreenY(p.Y);
            switch (hit)
            {
                case TrackerHit.Left:
                    return new Point(x.Left, y.Center);

                case TrackerHit.Top:
                    return new Point(x.Center, y.Left);

                case TrackerHit.TopLeft:
                    return new Point(x.Left, y.Left);

                case TrackerHit.Right:
                    return new Point(x.Right, y.Center);

                case TrackerHit.TopRight:
                    return new Point(x.Right, y.Left);

                case TrackerHit.Bottom:
                    return new Point(x.Center, y.Right);

                case TrackerHit.BottomLeft:
                    return new Point(x.Left, y.Right);

                case TrackerHit.BottomRight:
                    return new Point(x.Right, y.Right);

                default:
                    return new Point(x.Center, y.Center);
            }
        }

        /// <summary>
        /// Converts coords from matrix rectangle to screen rectangle datum.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="outline">The outline.</param>
        /// <returns></returns>
        public Rectangle ConvertMatrixToScreen(Rectangle rect, FrameOutline outline)
        {
            // An empty rectangle is returned unchanged so no corner conversion runs.
            if (rect.IsEmpty)
                return rect;

            Point p, q;
            switch (outline)
            {
                case FrameOutline.Normal:
                    // Always use left top corner of both points for normal rect.
                    p = ConvertMatrixToScreen(new MatrixPoint(rect.Left, rect.Top), TrackerHit.TopLeft);
                    q = ConvertMatrixToScreen(new MatrixPoint(rect.Right, rect.Bottom), TrackerHit.TopLeft);
                    break;

                case FrameOutline.In:
                    // Always use left top point correction for in outline rect.
                    p = ConvertMatrixToScreen(new MatrixPoint(rect.Left, rect.Top), TrackerHit.TopLeft);
                    // Inner outline covers the last cell itself, so it steps back one cell and
                    // takes that cell's far edge; a zero side is not stepped back, which would
                    // make it negative.
                    q = ConvertMatrixToScreen(new MatrixPoint(rect.Right - (rect.Width == 0 ? 0 : 1), rect.Bottom - (rect.Height == 0 ? 0 : 1)), TrackerHit.BottomRight);
                    break;

                case FrameOutline.Out:
                    // Always use right bottom point correction for out outline rect.
                    p = ConvertMatrixToScreen(new MatrixPoint(rect.Left - 1, rect.Top - 1), TrackerHit.BottomRight);
                    q = ConvertMatrixToScreen(new MatrixPoint(rect.Right, rect.Bottom), TrackerHit.TopLeft);
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException("outline");
            }

            // Normal takes the top-left of both corners, so its screen size follows the cell grid.
            return new Rectangle(p.X, p.Y, q.X - p.X, q.Y - p.Y);
        }

        private Interval ConvertMatrixToScreenX(int x)
        {
            return ConvertX(x, _matrixRect, _screenRect);
        }

        private Interval ConvertMatrixToScreenY(int y)
        {
            return ConvertY(y, _matrixRect, _screenRect);
        }

        private Interval ConvertScreenToMatrixX(int x)
        {
            return ConvertX(x, _screenRect, _matrixRect);
        }

        private Interval ConvertScreenToMatrixY(int y)
        {
            return ConvertY(y, _screenRect, _matrixRect);
        }

        private Interval ConvertX(int value, Rectangle r1, Rectangle r2)
        {
            // A zero-width rectangle on either side gives an all-zero interval rather than
            // dividing by zero.
            if (r1.Width == 0 || r2.Width == 0)
                return default(Interval);

            // The offset is made relative before scaling and the result shifted into the target
            // rectangle, so the cached scale depends only on the two sizes.
            return _scaleX.Convert(value - r1.X, r1.Width, r2.Width).Shift(r2.X);
        }

        private Interval ConvertY(int value, Rectangle r1, Rectangle r2)
        {
            if (r1.Height == 0 || r2.Height == 0)
                return default(Interval);

            return _scaleY.Convert(value - r1.Y, r1.Height, r2.Height).Shift(r2.Y);
        }
    }
}
