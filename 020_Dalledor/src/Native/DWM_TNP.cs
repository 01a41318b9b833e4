/*
 * Thumbnail property flags that mark which fields of a thumbnail update are set.
 */
using System;

namespace Native
{
  [Flags]
  internal enum DWM_TNP : int
  {
    RECTDESTINATION = 0x00000001,
    RECTSOURCE = 0x00000002,
    OPACITY = 0x00000004,
    VISIBLE = 0x00000008,
    SOURCECLIENTAREAONLY = 0x00000010,
  }
}
