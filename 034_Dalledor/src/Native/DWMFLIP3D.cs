/*
 * Desktop Window Manager Flip3D policies: the default, or exclude the window below or above.
 */
using System.Security;
using System.Windows;
using Microsoft.Win32.SafeHandles;
namespace Native
{
    enum DWMFLIP3D
    {
        DEFAULT      = 0,
        EXCLUDEBELOW = 1,
        EXCLUDEABOVE = 2
    }
}
