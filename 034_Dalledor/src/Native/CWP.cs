/*
 * Win32 ChildWindowFromPointEx flags that choose which child windows to skip; ALL skips none.
 */
using System;
using System.Security;
using Microsoft.Win32.SafeHandles;
namespace Native
{
    [Flags]
    enum CWP
    {
        ALL = 0x0000,
        SKIPINVISIBLE = 0x0001,
        SKIPDISABLED = 0x0002,
        SKIPTRANSPARENT = 0x0004
    }

}
