/*
 * Holds a Win32 window-message constant and a SetWindowPos flag constant.
 */
namespace Dalledor.Controls;

internal static class Win32Interop
{
    #region [Public]

    public const int WM_WINDOWPOSCHANGING = 0x46;
    public const uint SWP_NOMOVE = 0x0002;

    #endregion

}
