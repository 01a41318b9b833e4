/*
 * Background modes for text output: TRANSPARENT is 1 and OPAQUE is 2, with no zero member.
 */
namespace Native
{
  internal enum BkMode : int
  {
    TRANSPARENT = 1,
    OPAQUE = 2,
  }
}
