/*
 * Thread execution state flags, typed uint because CONTINUOUS uses the top bit 0x80000000, which
 * lies outside the positive int range.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Native
{
  [SuppressMessage("Style", "RCS1178:Avoid Space Around Non-Unary Operator.", Justification = "<Pending>")]
  [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1025:CodeMustNotContainMultipleWhitespaceInARow", Justification = "<Pending>")]
  [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1002:SemicolonsMustBeSpacedCorrectly", Justification = "<Pending>")]
  [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "<Pending>")]
  [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1005:SingleLineCommentsMustBeginWithSingleSpace", Justification = "<Pending>")]
  [Flags]
  internal enum ES : uint
  {
    /// <summary>
    /// Combined with CONTINUOUS, a request stays in effect; for example,
    /// CONTINUOUS|SYSTEM_REQUIRED|DISPLAY_REQUIRED is 0x80000003.
    /// </summary>
    SYSTEM_REQUIRED = 0x00000001,
    DISPLAY_REQUIRED = 0x00000002,
    USER_PRESENT = 0x00000004,
    /// <summary>
    /// AWAYMODE_REQUIRED sits at 0x40, which leaves bits 0x8 through 0x20 undefined in this enum.
    /// </summary>
    AWAYMODE_REQUIRED = 0x00000040,
    CONTINUOUS = 0x80000000,
  }
}
