/*
 * Fits a two-dimensional affine map to pairs of corresponding points by least squares, and applies
 * it to points and rectangles. Each constructor builds the sums of a symmetric 3x3 normal matrix
 * from the source points. It inverts that matrix by cofactors and multiplies the inverse by
 * source-destination cross sums to get six coefficients. The Transform methods and the Matrix
 * property only read those coefficients, so a value does not change once it is built.
 */
namespace Dalledor.IPL.Algorithms;

using System;
using Dalledor.Primitives;


/// <summary>
/// Аффинный преобразователь.
/// </summary>
public readonly struct AffinityTransformer
{
    /// <summary>
    /// The mapping is x' = _u0*x + _u1*y + _u2 and y' = _v0*x + _v1*y + _v2; a default instance has
    /// all six at zero and maps every point to (0, 0).
    /// </summary>
    private readonly double _u0;
    private readonly double _u1;
    private readonly double _u2;
    private readonly double _v0;
    private readonly double _v1;
    private readonly double _v2;

    /// <summary>
    /// Матрица трансформации.
    /// </summary>
    public Matrix3x3 Matrix => new Matrix3x3((float)_u0, (float)_u1, (float)_u2, (float)_v0, (float)_v1, (float)_v2, 0.0f, 0.0f, 1.0f);

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="source">Исходная четырехугольная область (не вырожденная).</param>
    /// <param name="dest">Прямоугольник с параметрами, комбинация которых
    /// должна быть равна параметрам соответствующей точки из source.</param>
    public AffinityTransformer(RectangleD[] source, Rectangle[] dest)
    {
        double a = 0.0;
        double b = 0.0;
        double c = 0.0;
        double i = 0.0;
        double j = 0.0;

        // Each rectangle contributes two points, its (X, Y) and (Right, Bottom) corners; a sums x,
        // b sums y, c sums x*y, i sums x squared and j sums y squared.
        foreach (var rect in source)
        {
            double e = rect.X;
            double f = rect.Y;
            double g = rect.Right;
            double h = rect.Bottom;

            a += e + g;
            b += f + h;
            c += e * f + g * h;
            i += e * e + g * g;
            j += f * f + h * h;
        }

        int n = 2 * source.Length;
        // Determinant of the normal matrix [[i, c, a], [c, j, b], [a, b, n]], expanded by
        // cofactors; it is zero when all the points lie on one line.
        double d = n * i * j + 2.0 * a * b * c - i * b * b - n * c * c - a * a * j;

        // double.Epsilon is the smallest positive subnormal double, so only a determinant that is
        // zero or subnormal is rejected.
        if (Math.Abs(d) < double.Epsilon)
        {
            throw new ArgumentException("There is more than one transformation.", nameof(source));
        }

        // t0 to t5 are the six distinct entries of the inverse of the symmetric normal matrix.
        double t0 = (n * j - b * b) / d;
        double t1 = (a * b - n * c) / d;
        double t2 = (c * b - a * j) / d;
        double t3 = (n * i - a * a) / d;
        double t4 = (a * c - i * b) / d;
        double t5 = (i * j - c * c) / d;

        double A = 0.0;
        double B = 0.0;
        double C = 0.0;
        double D = 0.0;
        double E = 0.0;
        double F = 0.0;

        int index = 0;
        foreach (var rect in dest)
        {
            int m = rect.X;
            int n2 = rect.Right;
            int p = rect.Y;
            int q = rect.Bottom;

            // dest[k] is paired with source[k] corner for corner, so dest may not be longer than
            // source.
            RectangleD s = source[index];

            A += s.X * m + s.Right * n2;
            B += s.Y * m + s.Bottom * n2;
            C += m + n2;
            D += s.X * p + s.Right * q;
            E += s.Y * p + s.Bottom * q;
            F += p + q;

            index++;
        }

        // Each coefficient triple is the inverse times the cross sums, which is the least-squares
        // solution for x' and then for y'.
        _u0 = t0 * A + t1 * B + t2 * C;
        _u1 = t1 * A + t3 * B + t4 * C;
        _u2 = t2 * A + t4 * B + t5 * C;
        _v0 = t0 * D + t1 * E + t2 * F;
        _v1 = t1 * D + t3 * E + t4 * F;
        _v2 = t2 * D + t4 * E + t5 * F;
    }

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="source">Исходная четырехугольная область (не вырожденная).</param>
    /// <param name="dest">Прямоугольник с параметрами, комбинация которых
    /// должна быть равна параметрам соответствующей точки из source.</param>
    public AffinityTransformer(PointD[] source, PointD[] dest)
    {
        Verify.Argument.IsNotNull(source, nameof(source));
        // Exactly four pairs are required, since the cross sums below index dest[0] to dest[3]
        // directly.
        Verify.Argument.IsTrue(source.Length == 4, nameof(source));

        double A = 0.0;
        double B = 0.0;
        double C = 0.0;
        double D = 0.0;
        double E = 0.0;
        foreach (var pt in source)
        {
            double x = pt.X;
            double y = pt.Y;

            A += x;
            B += y;
            C += x * y;
            D += x * x;
            E += y * y;
        }

        int n = source.Length;
        // Same normal matrix as the rectangle constructor, with D = sum of x squared, E = sum of y
        // squared, C = sum of x*y, A = sum of x and B = sum of y.
        double determinant = n * D * E + 2.0 * A * B * C - D * B * B - n * C * C - A * A * E;

        if (Math.Abs(determinant) < double.Epsilon)
        {
            throw new ArgumentException("There is more than one transformation.", nameof(source));
        }

        // Example: source (0,0), (1,0), (0,1), (1,1) gives A = B = 2, C = 1, D = E = 2, n = 4 and
        // determinant 4. That yields a = 1, b = 0, c = -0.5, d = 1, e = -0.5, f = 0.75.
        double a = (n * E - B * B) / determinant;
        double b = (A * B - n * C) / determinant;
        double c = (C * B - A * E) / determinant;
        double d = (n * D - A * A) / determinant;
        double e = (A * C - D * B) / determinant;
        double f = (D * E - C * C) / determinant;

        double g = 0.0;
        double h = 0.0;
        double i = 0.0;
        double j = 0.0;
        double k = 0.0;
        double l = 0.0;

        g += source[0].X * dest[0].X + source[1].X * dest[1].X + source[2].X * dest[2].X + source[3].X * dest[3].X;
        h += source[0].Y * dest[0].X + source[1].Y * dest[1].X + source[2].Y * dest[2].X + source[3].Y * dest[3].X;
        i += dest[0].X + dest[1].X + dest[2].X + dest[3].X;
        j += source[0].X * dest[0].Y + source[1].X * dest[1].Y + source[2].X * dest[2].Y + source[3].X * dest[3].Y;
        k += source[0].Y * dest[0].Y + source[1].Y * dest[1].Y + source[2].Y * dest[2].Y + source[3].Y * dest[3].Y;
        l += dest[0].Y + dest[1].Y + dest[2].Y + dest[3].Y;

        // Continuing the example with dest equal to source scaled by 2: g = 4, h = 2, i = 4, so
        // _u0 = 2, _u1 = 0, _u2 = 0.
        _u0 = a * g + b * h + c * i;
        _u1 = b * g + d * h + e * i;
        _u2 = c * g + e * h + f * i;
        _v0 = a * j + b * k + c * l;
        _v1 = b * j + d * k + e * l;
        _v2 = c * j + e * k + f * l;
    }

    /// <summary>
    /// Преобразование точек.
    /// </summary>
    /// <param name="points">Точки для преобразования.</param>
    /// <returns>Преобразованные точки.</returns>
    public Point[] Transform(PointF[] points)
    {
        var result = new Point[points.Length];

        for (int i = 0; i < points.Length; i++)
        {
            var pt = points[i];
            double x = _u0 * pt.X + _u1 * pt.Y + _u2;
            double y = _v0 * pt.X + _v1 * pt.Y + _v2;

            // Math.Round defaults to round-half-to-even, so 2.5 becomes 2 and 3.5 becomes 4; the
            // int cast applies after rounding.
            result[i] = new Point((int)Math.Round(x), (int)Math.Round(y));
        }

        return result;
    }

    /// <summary>
    /// Преобразование точек.
    /// </summary>
    /// <param name="points">Точки для преобразования.</param>
    /// <returns>Преобразованные точки.</returns>
    public Point[] Transform(PointD[] points)
    {
        var result = new Point[points.Length];

        for (int i = 0; i < points.Length; i++)
        {
            var pt = points[i];
            double x = _u0 * pt.X + _u1 * pt.Y + _u2;
            double y = _v0 * pt.X + _v1 * pt.Y + _v2;

            result[i] = new Point((int)Math.Round(x), (int)Math.Round(y));
        }

        return result;
    }

    /// <summary>
    /// Преобразование области.
    /// </summary>
    /// <param name="bounds">Ограничивающий прямоугольник области для преобразования.</param>
    /// <returns>Ограничивающий прямоугольник преобразованной области.</returns>
    public RectangleD Transform(RectangleD bounds)
    {
        // Only the (X, Y) and (Right, Bottom) corners are mapped; the other two corners do not
        // enter, and the width or height comes out negative when the map mirrors an axis.
        double x1 = _u0 * bounds.X + _u1 * bounds.Y + _u2;
        double x2 = _u0 * bounds.Right + _u1 * bounds.Bottom + _u2;
        double y1 = _v0 * bounds.X + _v1 * bounds.Y + _v2;
        double y2 = _v0 * bounds.Right + _v1 * bounds.Bottom + _v2;

        return new RectangleD(x1, y1, x2 - x1, y2 - y1);
    }
}
