/*
 * Maps between screen pixels and matrix cells, given the screen rectangle and the matrix rectangle
 * it shows. Each axis is converted on its own: ConvertX and ConvertY subtract the source origin,
 * let that axis's Scale turn the offset into an Interval, and shift it by the destination origin.
 * Public methods take an end or the center of these intervals, so a screen point falls to one cell
 * and a cell widens to a pixel span. Both rectangles are set by the constructor or Update and read
 * by every conversion.
 */
using System;
using System.Drawing;

namespace Dalledor.Imaging
{
    public sealed class CoordConverter
    {
        /// <summary>
        /// One Scale per axis, with ConvertX using only _scaleX and ConvertY only _scaleY.
        /// </summary>
        private readonly Scale _scaleX = new();
        private readonly Scale _scaleY = new();
        private Rectangle _screenRect;
        private Rectangle _matrixRect;

        /// <summary>
        /// With zero-size rectangles, each axis conversion returns a default Interval until Update
        /// supplies real bounds.
        /// </summary>
        public CoordConverter() : this(default, default)
        {
        }

        public CoordConverter(Rectangle screenRect, Rectangle matrixRect)
        {
            _screenRect = screenRect;
            _matrixRect = matrixRect;
        }

        public void Update(Rectangle screenRect, Rectangle viewMatrix)
        {
            _screenRect = screenRect;
            _matrixRect = viewMatrix;
        }

        /// <summary>
        /// Takes the Left end of each axis interval, so a screen pixel resolves to a single matrix
        /// cell.
        /// </summary>
        public MatrixPoint ConvertScreenToMatrix(Point p)
        {
            return new MatrixPoint(ConvertScreenToMatrixX(p.X).Left, ConvertScreenToMatrixY(p.Y).Left);
        }

        public SizeF ConvertScreenToMatrix(Point p1, Point p2)
        {
            var x1 = ConvertScreenToMatrixX(p1.X).Center;
            var y1 = ConvertScreenToMatrixY(p1.Y).Center;

            var x2 = ConvertScreenToMatrixX(p2.X).Center;
            var y2 = ConvertScreenToMatrixY(p2.Y).Center;

            var ri1 = ConvertMatrixToScreenX(x1);
            var ri2 = ConvertMatrixToScreenY(y1);

            var ri3 = ConvertMatrixToScreenX(x2);
            var ri4 = ConvertMatrixToScreenY(y2);

            // Equal coordinates leave the delta at zero.
            double dx = 0;
            if (p1.X < p2.X)
            {
                // Counts the whole cells strictly between the two cells, then adds the part of the
                // first cell from p1 to its right edge and the part of the last cell up to p2,
                // each divided by that cell's pixel span; the 0.5 makes the division floating
                // point. Example: cells 2 and 5 spanning pixels 20..29 and 50..59, with p1.X 25
                // and p2.X 52, give 2 + 4.5/10 + 2.5/10 = 2.7.
                dx = x2 - x1 - 1 + (0.5 + ri1.Right - p1.X) / (ri1.Right - ri1.Left + 1) + (0.5 + p2.X - ri3.Left) / (ri3.Right - ri3.Left + 1);
            }
            else if (p1.X > p2.X)
            {
                // Mirrors the increasing case and negates the result, so moving left gives a
                // negative delta.
                dx = -(x1 - x2 - 1 + (0.5 + p1.X - ri1.Left) / (ri1.Right - ri1.Left + 1) + (0.5 + ri3.Right - p2.X) / (ri3.Right - ri3.Left + 1));
            }

            double dy = 0;
            if (p1.Y < p2.Y)
            {
                dy = y2 - y1 - 1 + (0.5 + ri2.Right - p1.Y) / (ri2.Right - ri2.Left + 1) + (0.5 + p2.Y - ri4.Left) / (ri4.Right - ri4.Left + 1);
            }
            else if (p1.Y > p2.Y)
            {
                dy = -(y1 - y2 - 1 + (0.5 + p1.Y - ri2.Left) / (ri2.Right - ri2.Left + 1) + (0.5 + ri4.Right - p2.Y) / (ri4.Right - ri4.Left + 1));
            }

            return new SizeF((float)dx, (float)dy);
        }

        public Rectangle ConvertScreenToMatrix(Rectangle rect)
        {
            // Right and Bottom are X+Width and Y+Height, so p2 maps the point just past the
            // rectangle.
            var p1 = ConvertScreenToMatrix(new Point(rect.Left, rect.Top));
            var p2 = ConvertScreenToMatrix(new Point(rect.Right, rect.Bottom));

            return new Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
        }

        public Point ConvertMatrixToScreen(MatrixPoint p, TrackerHit hit = TrackerHit.None)
        {
            var ri1 = ConvertMatrixToScreenX(p.X);
            var ri2 = ConvertMatrixToScreenY(p.Y);
            
            // TrackerHit.None, and any value not listed, falls to the center of the cell's span.
            return hit switch
            {
                TrackerHit.Left => new Point(ri1.Left, ri2.Center),
                TrackerHit.Top => new Point(ri1.Center, ri2.Left),
                TrackerHit.TopLeft => new Point(ri1.Left, ri2.Left),
                TrackerHit.Right => new Point(ri1.Right, ri2.Center),
                TrackerHit.TopRight => new Point(ri1.Right, ri2.Left),
                TrackerHit.Bottom => new Point(ri1.Center, ri2.Right),
                TrackerHit.BottomLeft => new Point(ri1.Left, ri2.Right),
                TrackerHit.BottomRight => new Point(ri1.Right, ri2.Right),
                _ => new Point(ri1.Center, ri2.Center)
            };
        }

        public Rectangle ConvertMatrixToScreen(Rectangle rect, FrameOutline outline)
        {
            // An empty rectangle is returned as is.
            if (rect.IsEmpty) return rect;

            Point p1;
            Point p2;

            switch (outline)
            {
                case FrameOutline.Normal:
                    p1 = ConvertMatrixToScreen(new MatrixPoint(rect.Left, rect.Top), TrackerHit.TopLeft);
                    // Both corners use the top-left of their cell, and Right and Bottom are one
                    // past the last cell, so p2 lands where the next cell starts.
                    p2 = ConvertMatrixToScreen(new MatrixPoint(rect.Right, rect.Bottom), TrackerHit.TopLeft);
                    break;

                case FrameOutline.In:
                    p1 = ConvertMatrixToScreen(new MatrixPoint(rect.Left, rect.Top), TrackerHit.TopLeft);
                    // Steps back to the last included cell and takes its bottom-right pixel, which
                    // keeps the frame inside the cells; a zero width or height skips the step.
                    p2 = ConvertMatrixToScreen(new MatrixPoint(rect.Right - (rect.Width == 0 ? 0 : 1), rect.Bottom - (rect.Height == 0 ? 0 : 1)), TrackerHit.BottomRight);
                    break;

                case FrameOutline.Out:
                    // Starts at the bottom-right of the cell before Left and Top, so the frame
                    // sits just outside the cells.
                    p1 = ConvertMatrixToScreen(new MatrixPoint(rect.Left - 1, rect.Top - 1), TrackerHit.BottomRight);
                    p2 = ConvertMatrixToScreen(new MatrixPoint(rect.Right, rect.Bottom), TrackerHit.TopLeft);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(outline));
            }

            return new Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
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
            if (r1.Width == 0 || r2.Width == 0)
            {
                return default;
            }
            
            var interval = _scaleX.Convert(value - r1.X, r1.Width, r2.Width);
            
            return interval.Shift(r2.X);
        }

        private Interval ConvertY(int value, Rectangle r1, Rectangle r2)
        {
            if (r1.Height == 0 || r2.Height == 0)
            {
                return default;
            }

            var interval = _scaleY.Convert(value - r1.Y, r1.Height, r2.Height);

            return interval.Shift(r2.Y);
        }
    }
}
