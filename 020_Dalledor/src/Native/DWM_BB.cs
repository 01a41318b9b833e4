/*
 * Blur-behind flags that mark which DWM_BLURBEHIND fields are valid.
 */
using System;

namespace Native
{
  [Flags]
  internal enum DWM_BB : int
  {
    ENABLE = 1,
    BLURREGION = 2,
    TRANSITIONONMAXIMIZED = 4,
  }
}
