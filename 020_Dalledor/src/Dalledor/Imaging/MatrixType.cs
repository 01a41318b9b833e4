/*
 * Tells a plain Matrix (0) apart from a ColorMatrix (1).
 */
namespace Dalledor.Imaging
{
  public enum MatrixType
  {
    Matrix,
    ColorMatrix,
  }
}
