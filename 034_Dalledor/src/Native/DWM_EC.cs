/*
 * Arguments for DwmEnableComposition that turn desktop composition off or on.
 */
using System.Security;
using System.Windows;
using Microsoft.Win32.SafeHandles;
namespace Native
{
    enum DWM_EC
    {
        DISABLECOMPOSITION = 0,
        ENABLECOMPOSITION = 1
    }
}
