/*
 * Desktop composition switch: 0 disables it and 1 enables it.
 */
namespace Native
{
  internal enum DWM_EC : int
  {
    DISABLECOMPOSITION = 0,
    ENABLECOMPOSITION = 1,
  }
}
