/*
 * States whether a DIB color table holds RGB values (0) or palette indices (1).
 */
namespace Native
{
  internal enum DibUsage : uint
  {
    DIB_RGB_COLORS = 0,
    DIB_PAL_COLORS = 1,
  }
}
