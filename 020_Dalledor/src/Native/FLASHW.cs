/*
 * Window flash flags where STOP is zero and ALL joins CAPTION and TRAY into 3.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Native
{
  [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1025:Code should not contain multiple whitespace in a row", Justification = "<Pending>")]
  [Flags]
  internal enum FLASHW : int
  {
    ALL = CAPTION | TRAY,
    CAPTION = 0x00000001,
    STOP = 0,
    TIMER = 0x00000004,
    /// <summary>
    /// TIMERNOFG is 0xC, which holds TIMER's bit 4 plus bit 8, so HasFlag(TIMER) is true for it.
    /// </summary>
    TIMERNOFG = 0x0000000C,
    TRAY = 0x00000002,
  }
}
