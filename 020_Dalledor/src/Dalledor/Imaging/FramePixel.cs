/*
 * Two-value choice for frame pixels: Screen (0) or Matrix (1).
 */
namespace Dalledor.Imaging
{
  public enum FramePixel
  {
    Screen,
    Matrix,
  }
}
