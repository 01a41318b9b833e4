/*
 * GetWindow relationship codes, running from HWNDFIRST (0) to ENABLEDPOPUP (6).
 */
namespace Native
{
  internal enum GW : uint
  {
    CHILD = 5,
    ENABLEDPOPUP = 6,
    HWNDFIRST = 0,
    HWNDLAST = 1,
    HWNDNEXT = 2,
    HWNDPREV = 3,
    OWNER = 4,
  }
}
