/*
 * Flags for DWM thumbnail properties that mark which fields hold valid values, such as
 * destination, source, opacity and visibility.
 */
using System;
using System.Security;
using System.Windows;
using Microsoft.Win32.SafeHandles;

namespace Native
{
    [Flags]
    enum DWM_TNP
    {
        RECTDESTINATION = 0x00000001,
        RECTSOURCE = 0x00000002,
        OPACITY = 0x00000004,
        VISIBLE = 0x00000008,
        SOURCECLIENTAREAONLY = 0x00000010
    }
}
