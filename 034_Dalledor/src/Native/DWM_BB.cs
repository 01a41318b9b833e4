/*
 * Flags for DWM_BLURBEHIND that tell which of its fields are valid.
 */
using System;
using System.Security;
using System.Windows;
using Microsoft.Win32.SafeHandles;

namespace Native
{
    [Flags]
    enum DWM_BB
    {
        ENABLE = 0x00000001,
        BLURREGION = 0x00000002,
        TRANSITIONONMAXIMIZED = 0x00000004
    }
}
