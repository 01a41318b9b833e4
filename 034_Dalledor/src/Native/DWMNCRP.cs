/*
 * DWM non-client rendering policy: follow the window style, disable, or enable.
 */
using System.Security;
using System.Windows;
using Microsoft.Win32.SafeHandles;
namespace Native
{
    enum DWMNCRP
    {
        USEWINDOWSTYLE = 0,
        DISABLED = 1,
        ENABLED = 2
    }
}
