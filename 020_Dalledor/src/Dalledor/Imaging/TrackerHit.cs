/*
 * Byte-sized tracker hit result: None, four edges, Middle, and four corners.
 */
namespace Dalledor.Imaging
{
  public enum TrackerHit : byte
  {
    None,
    Top,
    Bottom,
    Right,
    Left,
    Middle,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
  }
}
