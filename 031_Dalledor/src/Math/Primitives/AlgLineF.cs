/*
 * Models a two-point segment in float coordinates and answers geometric queries about it, some of
 * which treat it as the infinite line through its endpoints. Most queries start from the implicit
 * form a*x + b*y + c = 0 produced by GetEquation. They then clip results to the segment with
 * either the axis-aligned bounding-box test ContainsInRectangle or the angle test
 * ContainsInSquare. Arithmetic operators move or scale both endpoints at once, and ToAbsolute and
 * ToRelative reuse the AlgSizeF scaling operators. Both constructors accept a zero-length segment.
 */
using System;
using Dalledor.Math;
using Dalledor.Math.Geometry;

namespace Dalledor.Math.Primitives
{
    public struct AlgLineF
    {
        /// <summary>
        /// The Empty.
        /// </summary>
        public static readonly AlgLineF Empty;
        /// <summary>
        /// Endpoints are stored as given and no method reorders them, so the direction from Point1
        /// to Point2 is kept and sets the signs of the equation coefficients.
        /// </summary>
        public AlgPoint2F Point1;
        public AlgPoint2F Point2;

        public float X1 => Point1.X;
        public float Y1 => Point1.Y;

        public float X2 => Point2.X;
        public float Y2 => Point2.Y;

        public AlgVector2F Center
        {
            get
            {
                // Midpoint of the two endpoints: for (0,0) and (4,2) this gives (2,1).
                return ((AlgVector2F)Point1 + (AlgVector2F)Point2) / 2.0f;
            }
        }

        /// <summary>
        /// When X is equal, LeftPoint and RightPoint still differ because the &lt;= here picks
        /// Point1 and the &gt; below picks Point2. TopPoint and BottomPoint split ties the same
        /// way, with Top meaning the smaller Y.
        /// </summary>
        public AlgVector2F LeftPoint => (AlgVector2F)(Point1.X <= Point2.X ? Point1 : Point2);

        public AlgVector2F RightPoint => (AlgVector2F)(Point1.X > Point2.X ? Point1 : Point2);

        public AlgVector2F TopPoint => (AlgVector2F)(Point1.Y <= Point2.Y ? Point1 : Point2);

        public AlgVector2F BottomPoint => (AlgVector2F)(Point1.Y > Point2.Y ? Point1 : Point2);

        public (float A, float B, float C) Equation
        {
            get
            {
                // Coefficients of the line through both endpoints. For (0,0) and (2,2) they are a
                // = -2, b = 2 and c = 0, which is y = x; GetEquation returns the same values
                // through out parameters.
                float a = Point1.Y - Point2.Y;
                float b = Point2.X - Point1.X;
                float c = (Point1.X) * (Point2.Y) - (Point2.X) * (Point1.Y);
                return
                (
                    A: a,
                    B: b,
                    C: c
                );
            }
        }

        public void GetEquation(out float a, out float b, out float c)
        {
            a = Point1.Y - Point2.Y;
            b = Point2.X - Point1.X;
            c = (Point1.X) * (Point2.Y) - (Point2.X) * (Point1.Y);
        }

        public AlgLineF(float x1, float y1, float x2, float y2)
        {
            // The new AlgVector2F values become AlgPoint2F through the implicit conversion
            // declared on AlgPoint2F.
            this.Point1 = new AlgVector2F(x1, y1);
            this.Point2 = new AlgVector2F(x2, y2);
        }

        public AlgLineF(AlgPoint2F point1, AlgPoint2F point2)
        {
            this.Point1 = point1;
            this.Point2 = point2;
        }

        /// <summary>
        /// Moves both endpoints by the same vector, so length and direction are kept; the minus
        /// operator moves them the opposite way.
        /// </summary>
        public static AlgLineF operator +(AlgLineF line, AlgVector2F algVector)
        {
            return new AlgLineF(line.X1 + algVector.X, line.Y1 + algVector.Y, line.X2 + algVector.X, line.Y2 + algVector.Y);
        }
        public static AlgLineF operator -(AlgLineF line, AlgVector2F algVector)
        {
            return new AlgLineF(line.X1 - algVector.X, line.Y1 - algVector.Y, line.X2 - algVector.X, line.Y2 - algVector.Y);
        }

        /// <summary>
        /// Each endpoint is multiplied as a vector from the origin, not around Center.
        /// </summary>
        public static AlgLineF operator *(AlgLineF line, float value)
        {
            return new AlgLineF(
                (AlgVector2F)line.Point1 * value, 
                (AlgVector2F)line.Point2 * value);
        }
        /// <summary>
        /// The size is converted to AlgVector2F as (Width, Height) and combined with each endpoint
        /// by the AlgVector2F multiplication operator. ToAbsolute uses this overload, and
        /// ToRelative uses the matching division overload below.
        /// </summary>
        public static AlgLineF operator *(AlgLineF line, AlgSizeF coordScaling)
        {
            return new AlgLineF(
                (AlgVector2F)line.Point1 * (AlgVector2F)coordScaling, 
                (AlgVector2F)line.Point2 * (AlgVector2F)coordScaling);
        }

        public static AlgLineF operator /(AlgLineF line, float value)
        {
            return new AlgLineF(
                (AlgVector2F)line.Point1 / value,
                (AlgVector2F)line.Point2 / value);
        }
        public static AlgLineF operator /(AlgLineF line, AlgSizeF coordScaling)
        {
            return new AlgLineF(
                (AlgVector2F)line.Point1 / (AlgVector2F)coordScaling, 
                (AlgVector2F)line.Point2 / (AlgVector2F)coordScaling);
        }

        public AlgLineF ToAbsolute(AlgSizeF size)
        {
            return this * size;
        }
        public AlgLineF ToRelative(AlgSizeF size)
        {
            return this / size;
        }

        /// <summary>
        /// Определяет, пересекается ли прямая с указанной прямой.
        /// </summary>
        public bool CrossingWith(AlgLineF line)
        {
            // The crossing of the two infinite lines counts only if it lies inside both segments,
            // so a vertical or horizontal segment, whose bounding box is flat, is handled too.
            return GetCrossPoint(line).hasCross;
        }
        /// <summary>
        /// Определяет, содержит ли прямая указанную точку.
        /// </summary>
        public bool ContainsPoint(AlgVector2F point)
        {
            // Unlike ContainsInRectangle, these comparisons are strict, so a point on the edge of
            // the bounding box is rejected, and so is either endpoint. The test looks only at the
            // box, not at the line itself.
            float valueX1 = LeftPoint.X;
            float valueX2 = RightPoint.X;

            float valueY1 = TopPoint.Y;
            float valueY2 = BottomPoint.Y;

            return valueX1 < point.X && point.X < valueX2
                && valueY1 < point.Y && point.Y < valueY2;
        }
        /// <summary>
        /// Определяет кратчайшее расстояние между точкой и прямой.
        /// </summary>
        public float ShortestDistanceToPoint(AlgVector2F point)
        {
            float a, b, c;
            GetEquation(out a, out b, out c);

            // Perpendicular distance to the infinite line. For the segment (0,0)-(4,0), a = 0, b =
            // 4 and c = 0, so the point (1,3) gives 12 / 4 = 3. When both endpoints coincide, a
            // and b are zero and the division is 0 / 0, which gives NaN.
            return (float)(System.Math.Abs(a * point.X + b * point.Y + c)
                / System.Math.Sqrt(a * a + b * b));
        }
        public float ShortestDistanceToLineSegment(AlgVector2F point)
        {
            AlgVector2F nearestPoint = NearestPointOnLine(point);
            // The foot of the perpendicular picks the case: inside the inclusive bounding box the
            // line distance is used, otherwise the distance to the nearer endpoint. For the
            // segment (0,0)-(4,0) and the point (6,3), the foot (6,0) lies outside, so the result
            // is sqrt(13), about 3.61, measured to (4,0).
            if (ContainsInRectangle(nearestPoint))
            {
                return ShortestDistanceToPoint(point);
            }

            return System.Math.Min(PointMath.DistanceTo((AlgVector2F)Point1, point), PointMath.DistanceTo((AlgVector2F)Point2, point));
        }
        public AlgVector2F NearestPointOnLine(AlgVector2F point)
        {
            float a, b, c;
            GetEquation(out a, out b, out c);

            float x1 = point.X;
            float y1 = point.Y;

            // Foot of the perpendicular from the point to the infinite line. For (0,0)-(4,0), with
            // a = 0, b = 4 and c = 0, the point (1,3) gives x = 16 / 16 = 1 and y = 0 / 16 = 0.
            // Coinciding endpoints make the denominator zero.
            float x = (b * (b * x1 - a * y1) - a * c) / (a * a + b * b);
            float y = (a * (-b * x1 + a * y1) - b * c) / (a * a + b * b);

            return new AlgVector2F(x, y);
        }
        public AlgVector2F NearestPointOnLineSegment(AlgVector2F point)
        {
            AlgVector2F nearestPoint = NearestPointOnLine(point);
            // Clips with the angle test ContainsInSquare rather than the bounding box. Outside it,
            // the endpoint closer to the foot is returned, and Point1 wins a tie.
            if (ContainsInSquare(nearestPoint))
            {
                return nearestPoint;
            }
            return PointMath.DistanceTo((AlgVector2F)Point1, nearestPoint) <= PointMath.DistanceTo((AlgVector2F)Point2, nearestPoint) ?
                (AlgVector2F)Point1 : (AlgVector2F)Point2;
        }

        /// <summary>
        /// Определяет возможную точку пересечения прямых.
        /// </summary>
        /// <param name="line">Вторая прямая.</param>
        public CrossPointResult GetCrossPoint(AlgLineF line)
        {
            float a1, b1, c1;
            GetEquation(out a1, out b1, out c1);
            float a2, b2, c2;
            line.GetEquation(out a2, out b2, out c2);
            // Cramer's rule on the two implicit equations. For (0,0)-(2,2) and (0,2)-(2,0) the
            // coefficients are (-2, 2, 0) and (2, 2, -4), so det = -8 and the crossing is (1,1).
            // Parallel or collinear segments give det = 0, and float division then yields infinite
            // or NaN coordinates.
            float det = a1 * b2 - a2 * b1;
            float x = (b1 * c2 - b2 * c1) / det;
            float y = (a2 * c1 - a1 * c2) / det;

            AlgVector2F crossPoint = new AlgVector2F(x, y);

            // The point counts as a crossing only when it passes ContainsInSquare for both
            // segments; the computed point is returned either way.
            return new CrossPointResult(
                ContainsInSquare(crossPoint) && line.ContainsInSquare(crossPoint),
                (AlgPoint2F)crossPoint);
        }
        public bool ContainsInRectangle(AlgVector2F point)
        {
            float valueY1 = TopPoint.Y;
            float valueY2 = BottomPoint.Y;

            float valueX1 = LeftPoint.X;
            float valueX2 = RightPoint.X;

            // Inclusive bounding-box test, so both endpoints and any point on the box edges count.
            // ShortestDistanceToLineSegment uses it to decide whether the perpendicular foot lies
            // on the segment.
            return valueX1 <= point.X && point.X <= valueX2
                && valueY1 <= point.Y && point.Y <= valueY2;
        }
        public bool ContainsInSquare(AlgVector2F point)
        {
            AlgPoint2F point1 = Point1;
            AlgPoint2F point2 = Point2;

            AlgVector2F centerLine = Center;

            float range1 = PointMath.DistanceTo(point, (AlgVector2F)point1);
            float range2 = PointMath.DistanceTo(point, (AlgVector2F)point2);

            // The endpoint nearer to the point is the vertex of the angle test; when the distances
            // are equal, Point2 is used.
            AlgPoint2F minDistancePoint = range1 < range2 ? point1 : point2;

            // Vector2FMath.CosA receives the vector from that endpoint toward the midpoint and the
            // vector from it toward the point, and a non-negative result counts as inside. Only
            // the nearer end of the segment is tested.
            var sinA = Vector2FMath.CosA(
                centerLine - (AlgVector2F)minDistancePoint, 
                point - (AlgVector2F)minDistancePoint);
            return sinA >= 0;
        }

        public bool ContainOnLine(AlgVector2F point, float epsilon)
        {
            AlgVector2F nearestPoint = NearestPointOnLine(point);
            // Measures the distance to the infinite line, not the segment, so points on the
            // extension beyond either endpoint also pass. The comparison is strict, so an epsilon
            // of zero never passes.
            return PointMath.DistanceTo(point, nearestPoint) < epsilon;
        }

        public float Distance(AlgLineF line)
        {
            CrossPointResult crossPointResult = GetCrossPoint(line);
            if (crossPointResult.hasCross)
            {
                // A reported crossing means a distance of zero.
                return 0;
            }

            AlgVector2F lineL1 = LeftPoint;
            AlgVector2F lineL2 = RightPoint;

            AlgVector2F lineR1 = line.LeftPoint;
            AlgVector2F lineR2 = line.RightPoint;

            // Otherwise only the four endpoint pairs are compared and the smallest distance is
            // kept. For (0,0)-(2,0) and (3,1)-(3,5) with no crossing reported, the closest pair is
            // (2,0) and (3,1), about 1.41 apart.
            float distL1 = System.Math.Min(PointMath.DistanceTo(lineL1, lineR1), PointMath.DistanceTo(lineL1, lineR2));
            float distL2 = System.Math.Min(PointMath.DistanceTo(lineL2, lineR1), PointMath.DistanceTo(lineL2, lineR2));

            return System.Math.Min(distL1, distL2);
        }
    }
}
