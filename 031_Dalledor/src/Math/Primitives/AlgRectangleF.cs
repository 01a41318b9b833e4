/*
 * An axis-aligned rectangle stored as a corner Point and a Size, with its edges at X, X + Width, Y
 * and Y + Height. It converts explicitly to and from the Dalledor.Primitives RectangleF and
 * Rectangle types, tests containment and computes intersection over union. It also returns its
 * four edges as AlgLineF segments for use in the line geometry. Negative sizes are stored as
 * given.
 */
using System;
using Dalledor.Math;
using Dalledor.Primitives;

namespace Dalledor.Math.Primitives
{
    public struct AlgRectangleF
    {
        public AlgPoint2F Point;
        public AlgSizeF Size;

        public float X
        {
            get => Point.X;
            set => Point.X = value;
        }
        public float Y
        {
            get => Point.Y;
            set => Point.Y = value;
        }
        public float Width
        {
            get => Size.Width;
            set => Size.Width = value;
        }
        public float Height
        {
            get => Size.Height;
            set => Size.Height = value;
        }

        public AlgRectangleF(float x, float y, float width, float height)
        {
            Point.X = x;
            Point.Y = y;
            Size.Width = width;
            Size.Height = height;
        }

        public AlgRectangleF(AlgPoint2F point, AlgSizeF size)
        {
            this.Point = point;
            this.Size = size;
        }

        public static explicit operator AlgRectangleF(Dalledor.Primitives.RectangleF rect)
        {
            return new AlgRectangleF((AlgPoint2F)rect.Location, (AlgSizeF)rect.Size);
        }

        public static explicit operator Dalledor.Primitives.RectangleF(AlgRectangleF rect)
        {
            return new Dalledor.Primitives.RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        }

        public static explicit operator AlgRectangleF(Dalledor.Primitives.Rectangle rect)
        {
            return new AlgRectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        }
        public static explicit operator Dalledor.Primitives.Rectangle(AlgRectangleF rect)
        {
            // Point and Size are each cast to their integer forms, so all four values are
            // truncated toward zero.
            return new Dalledor.Primitives.Rectangle((Dalledor.Primitives.Point)rect.Point, (Dalledor.Primitives.Size)rect.Size);
        }

        public AlgPoint2F GetCenter()
        {
            // Moves the corner by half the size, with Size treated as a vector through its
            // implicit conversion.
            return (AlgPoint2F)((AlgVector2F)Point + (AlgVector2F)Size / 2.0f);
        }

        public float GetSquare()
        {
            return Size.Width * Size.Height;
        }

        public bool Contain(AlgPoint2F point)
        {
            float x = point.X;
            float y = point.Y;

            // The comparisons are strict, so a point on any edge counts as outside.
            // Contain(AlgRectangleF) inherits this, so a rectangle that shares an edge with this
            // one is not contained.
            return x > this.X && x < this.X + this.Width
                && y > this.Y && y < this.Y + this.Height;
        }
        public bool Contain(AlgRectangleF rectangle)
        {
            AlgPoint2F point1 = rectangle.Point;
            AlgVector2F point2 = (AlgVector2F)rectangle.Point + (AlgVector2F)rectangle.Size;

            // Only the two opposite corners are tested. With positive sizes, both corners lying
            // strictly inside means the whole rectangle is inside.
            return this.Contain(point1) && this.Contain((AlgPoint2F)point2);
        }
        public float GetIntersectionOverUnion(AlgRectangleF rectangle)
        {
            // The overlap runs from the larger of the two left and top edges to the smaller of the
            // two right and bottom edges. For (0,0,4,4) and (2,2,4,4) that is 2 to 4 on both axes,
            // giving an intersection of 4, a union of 16 + 16 - 4 = 28 and a result of about
            // 0.143.
            float maxX1 = System.Math.Max(this.X, rectangle.X);
            float minX2 = System.Math.Min(this.X + this.Width, rectangle.X + rectangle.Width);

            float minY1 = System.Math.Max(this.Y, rectangle.Y);
            float maxY2 = System.Math.Min(this.Y + this.Height, rectangle.Y + rectangle.Height);

            // Touching or separate rectangles return 0 here before any division, and so does any
            // rectangle with zero width or height.
            if (maxX1 >= minX2 || maxY2 <= minY1)
            {
                return 0f;
            }

            float intersection = (minX2 - maxX1) * (maxY2 - minY1);
            float union = this.GetSquare() + rectangle.GetSquare() - intersection;

            return intersection / union;
        }

        public AlgLineF GetTopLine()
        {
            // Edges run left to right and top to bottom, so each AlgLineF has a fixed order of
            // Point1 and Point2.
            return new AlgLineF(X, Y, X + Width, Y);
        }
        public AlgLineF GetBottomLine()
        {
            return new AlgLineF(
                new AlgPoint2F(X, Y + Height),
                new AlgPoint2F(X + Width, Y + Height));
        }
        public AlgLineF GetLeftLine()
        {
            return new AlgLineF(
                new AlgPoint2F(X, Y),
                new AlgPoint2F(X, Y + Height));
        }
        public AlgLineF GetRightLine()
        {
            return new AlgLineF(
                new AlgPoint2F(X + Width, Y),
                new AlgPoint2F(X + Width, Y + Height));
        }
    }
}
