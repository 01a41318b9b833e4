/*
 * Reasons DWM cloaks a window: by the app, by the shell, or inherited from its owner.
 */
using System;
using System.Security;
using System.Windows;
using Microsoft.Win32.SafeHandles;

namespace Native
{
    [Flags]
    enum DWM_CLOAKED
    {
        APP = 0x000000001,
        SHELL = 0x000000002,
        INHERITED = 0x000000004
    }
}
