/*
 * Reasons a window is cloaked, given as bits 1, 2 and 4 that may combine.
 */
using System;

namespace Native
{
  [Flags]
  internal enum DWM_CLOAKED : int
  {
    APP = 0x00000001,
    SHELL = 0x00000002,
    INHERITED = 0x00000004,
  }
}
