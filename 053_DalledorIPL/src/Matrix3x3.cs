using System;
using Dalledor.Primitives;

namespace Dalledor.IPL;

/// <summary>
/// 3x3 matrix of homogeneous 2D coordinates, applied to column vectors: x' = M00*x + M01*y + M02,
/// y' = M10*x + M11*y + M12. A product B*A applies A first, then B.
/// </summary>
public class Matrix3x3
{
    public Matrix3x3(
        float m00, float m01, float m02,
        float m10, float m11, float m12,
        float m20, float m21, float m22)
    {
        M00 = m00; M01 = m01; M02 = m02;
        M10 = m10; M11 = m11; M12 = m12;
        M20 = m20; M21 = m21; M22 = m22;
    }

    public float M00 { get; set; }
    public float M01 { get; set; }
    public float M02 { get; set; }
    public float M10 { get; set; }
    public float M11 { get; set; }
    public float M12 { get; set; }
    public float M20 { get; set; }
    public float M21 { get; set; }
    public float M22 { get; set; }

    public static bool IsIdentity(Matrix3x3 matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        return matrix.M00 == 1 && matrix.M01 == 0 && matrix.M02 == 0 &&
               matrix.M10 == 0 && matrix.M11 == 1 && matrix.M12 == 0 &&
               matrix.M20 == 0 && matrix.M21 == 0 && matrix.M22 == 1;
    }

    /// <summary>Shift by (dx, dy).</summary>
    public static Matrix3x3 Translate(float dx, float dy) => new Matrix3x3(1, 0, dx, 0, 1, dy, 0, 0, 1);

    /// <summary>Scale by (sx, sy) about the centre (cx, cy).</summary>
    public static Matrix3x3 Scale(float sx, float sy, float cx, float cy)
        => new Matrix3x3(sx, 0, cx - sx * cx, 0, sy, cy - sy * cy, 0, 0, 1);

    /// <summary>Shear by (shx, shy) about the centre (cx, cy): x' = x + shx*(y - cy), y' = y + shy*(x - cx).</summary>
    public static Matrix3x3 Shear(float shx, float shy, float cx, float cy)
        => new Matrix3x3(1, shx, -shx * cy, shy, 1, -shy * cx, 0, 0, 1);

    /// <summary>Rotation by an angle in radians about the centre (cx, cy), laid out as in RotateImageTransform's remarks.</summary>
    public static Matrix3x3 Rotate(double angle, float cx, float cy)
    {
        float cos = (float)System.Math.Cos(angle);
        float sin = (float)System.Math.Sin(angle);

        return new Matrix3x3(
            cos, sin, cx * (1 - cos) - sin * cy,
            -sin, cos, cy * (1 - cos) + sin * cx,
            0, 0, 1);
    }

    public float GetDeterminant()
    {
        return M00 * (M11 * M22 - M12 * M21)
             - M01 * (M10 * M22 - M12 * M20)
             + M02 * (M10 * M21 - M11 * M20);
    }

    /// <summary>Inverse through the adjugate; a singular matrix has none.</summary>
    public Matrix3x3 GetInverse()
    {
        float det = GetDeterminant();
        if (det == 0)
        {
            throw new InvalidOperationException("Matrix is singular, unable to calculate inverse matrix.");
        }

        float k = 1 / det;
        return new Matrix3x3(
            (M11 * M22 - M12 * M21) * k, (M02 * M21 - M01 * M22) * k, (M01 * M12 - M02 * M11) * k,
            (M12 * M20 - M10 * M22) * k, (M00 * M22 - M02 * M20) * k, (M02 * M10 - M00 * M12) * k,
            (M10 * M21 - M11 * M20) * k, (M01 * M20 - M00 * M21) * k, (M00 * M11 - M01 * M10) * k);
    }

    public PointF Transform(PointF point) => Transform(point.X, point.Y);

    /// <summary>Maps a point, dividing by the homogeneous coordinate (1 for affine matrices).</summary>
    public PointF Transform(float x, float y)
    {
        float w = M20 * x + M21 * y + M22;
        return new PointF((M00 * x + M01 * y + M02) / w, (M10 * x + M11 * y + M12) / w);
    }

    public Matrix3x3 Clone() => new Matrix3x3(M00, M01, M02, M10, M11, M12, M20, M21, M22);

    public static Matrix3x3 operator *(Matrix3x3 a, Matrix3x3 b)
    {
        Verify.Argument.IsNotNull(a, nameof(a));
        Verify.Argument.IsNotNull(b, nameof(b));

        return new Matrix3x3(
            a.M00 * b.M00 + a.M01 * b.M10 + a.M02 * b.M20,
            a.M00 * b.M01 + a.M01 * b.M11 + a.M02 * b.M21,
            a.M00 * b.M02 + a.M01 * b.M12 + a.M02 * b.M22,
            a.M10 * b.M00 + a.M11 * b.M10 + a.M12 * b.M20,
            a.M10 * b.M01 + a.M11 * b.M11 + a.M12 * b.M21,
            a.M10 * b.M02 + a.M11 * b.M12 + a.M12 * b.M22,
            a.M20 * b.M00 + a.M21 * b.M10 + a.M22 * b.M20,
            a.M20 * b.M01 + a.M21 * b.M11 + a.M22 * b.M21,
            a.M20 * b.M02 + a.M21 * b.M12 + a.M22 * b.M22);
    }
}
