/*
 * Non-client rendering policy values 0 to 2, with USEWINDOWSTYLE as the zero default.
 */
namespace Native
{
  internal enum DWMNCRP : int
  {
    USEWINDOWSTYLE = 0,
    DISABLED = 1,
    ENABLED = 2,
  }
}
