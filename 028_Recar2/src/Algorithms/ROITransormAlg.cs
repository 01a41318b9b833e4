using Dalledor.Imaging;
using Dalledor.IPL.Primitives;

namespace Recar2.Algorithms;

/// <summary>
/// Holds no state and does nothing in its constructor.
/// </summary>
public sealed class ROITransormAlg
{
  public ROITransormAlg()
  {
  }

  /// <summary>
  /// Keeps only the region of interest: a copy of the matrix whose pixels outside the mask are black.
  /// Without a mask (or one of another size) the matrix itself is returned.
  /// </summary>
  public Matrix TransformMatrix(Matrix matrix, BinaryMatrix? mask)
  {
    if (mask is null || mask.Width != matrix.Width || mask.Height != matrix.Height)
      return matrix;

    var result = new Matrix(matrix.Width, matrix.Height);
    var source = matrix.Data;
    var inside = mask.Data;
    var target = result.Data;
    for (var i = 0; i < target.Length; i++)
      target[i] = inside[i] ? source[i] : (byte)0;

    return result;
  }
}
