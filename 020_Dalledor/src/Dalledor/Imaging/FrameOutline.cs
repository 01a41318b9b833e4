/*
 * Three outline styles for a frame, with Normal as the zero default.
 */
namespace Dalledor.Imaging
{
  public enum FrameOutline
  {
    Normal,
    In,
    Out,
  }
}
