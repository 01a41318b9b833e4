/*
 * Flip3D policy values for a window, from default (0) to excluded below or above.
 */
namespace Native
{
  internal enum DWMFLIP3D : int
  {
    DEFAULT = 0,
    EXCLUDEBELOW = 1,
    EXCLUDEABOVE = 2,
  }
}
