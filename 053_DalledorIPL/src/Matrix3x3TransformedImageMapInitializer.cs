/*
 * Fills a map with one source coordinate per target pixel by running the target pixel grid, row by
 * row from the bounds origin, through the inverse of the given matrix.
 */
using Dalledor.Primitives;

namespace Dalledor.IPL;

/// <summary>
/// Provides functionality to initialize a map using a transformation matrix.
/// </summary>
public class Matrix3x3TransformedImageMapInitializer : ITransformedImageMapInitializer {

    public Matrix3x3TransformedImageMapInitializer (Matrix3x3 transformMatrix) {
        Verify.Argument.IsNotNull(transformMatrix, nameof(transformMatrix));
        TransformMatrix = transformMatrix;
    }

    public Matrix3x3 TransformMatrix { get; }

    /// <inheritdoc />
    public unsafe void Initialize (PointF[] data, TransformedImageBounds bounds) {
        Verify.Argument.IsNotNull(data, nameof(data));
        Verify.Argument.IsTrue(data.Length >= bounds.Width * bounds.Height, nameof(data), "Specified array is too small for transformed image size.");
        var y0 = (float)bounds.Y;
        var w = bounds.Width;
        var x0 = (float)bounds.X;
        var im = TransformMatrix.GetInverse();
        var m00 = im.M00;
        var m01 = im.M01;
        var m02 = im.M02;
        var m10 = im.M10;
        var m11 = im.M11;
        var m12 = im.M12;

        fixed (PointF* data_ = data) {
            var p = data_;
            var pe = data_ + w * bounds.Height;
            while (p != pe) {
                // pr marks the end of the current row of w points; x restarts at the left edge of
                // the bounds for each row.
                var pr = p + w;
                var x = x0;
                while (p != pr) {
                    *p = new PointF(
                        (m00 * x) + (m01 * y0) + m02,
                        (m10 * x) + (m11 * y0) + m12
                    );
                    ++p;
                    ++x;
                }
                ++y0;
            }
        }
    }

}
