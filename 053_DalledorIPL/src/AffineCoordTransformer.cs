/*
 * Maps points between original and transformed image coordinates through one affine matrix, and
 * back again through that matrix's inverse.
 */
using Dalledor.Primitives;

namespace Dalledor.IPL
{
  public class AffineCoordTransformer : ICoordTransformer
  {
    #region Fields

    private readonly Matrix3x3 _matrix;
    private readonly Matrix3x3 _inverse;

    #endregion

    #region Construction

    public AffineCoordTransformer(Matrix3x3 matrix)
    {
      Verify.Argument.IsNotNull(matrix, nameof(matrix));

      _matrix  = matrix;
      // The inverse is computed once here, so each TransformedToOriginal call reuses it instead of
      // inverting the matrix per point.
      _inverse = matrix.GetInverse();
    }

    #endregion

    #region ICoordTransformer Members

    public PointF OriginalToTransformed(PointF point)
    {
      return _matrix.Transform(point);
    }

    public PointF TransformedToOriginal(PointF point)
    {
      return _inverse.Transform(point);
    }

    #endregion
  }
}
