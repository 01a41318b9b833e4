/*
 * Skip flags for finding a child window at a point; ALL is zero and therefore means that no window
 * is skipped.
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
  internal enum CWP : int
  {
    /// <summary>
    /// Because ALL is zero, ORing it adds nothing, and a HasFlag(ALL) test is true for every value.
    /// </summary>
    ALL = 0x00000000,
    SKIPDISABLED = 0x00000002,
    /// <summary>
    /// SKIPINVISIBLE holds bit 1 and SKIPDISABLED bit 2, out of declaration order; all three skip
    /// flags together make 7.
    /// </summary>
    SKIPINVISIBLE = 0x00000001,
    SKIPTRANSPARENT = 0x00000004,
  }
}
