using System;
using System.Diagnostics.CodeAnalysis;

namespace Native
{
  /// <summary>
  /// Text output options; flags combine by OR.
  /// </summary>
  [Flags]
  [SuppressMessage("csharpsquid", "S4070: Non-flags enums should not be marked with \"FlagsAttribute\"", Justification = "<Pending>")]
  [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1025:Code should not contain multiple whitespace in a row", Justification = "<Pending>")]
  internal enum ETO : uint
  {
    /// <summary>
    /// None is zero, meaning no options.
    /// </summary>
    None = 0,
    CLIPPED = 0x0004,
    GLYPH_INDEX = 0x0010,
    IGNORELANGUAGE = 0x1000,
    /// <summary>
    /// NUMERICSLATIN is 0x0800 and RTLREADING is 0x0080, so each can be told from the other in a value.
    /// </summary>
    NUMERICSLATIN = 0x0800,
    NUMERICSLOCAL = 0x0400,
    OPAQUE = 0x2,
    PDY = 0x2000,
    RTLREADING = 0x0080,
  }
}
