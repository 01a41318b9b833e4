/*
 * Zoom direction In or Out, with None placed last at value 2.
 */
namespace Dalledor.Imaging
{
  internal enum ZoomType
  {
    In,
    Out,
    None,
  }
}
