/*
 * Managed copies of three Win32 definitions: the print spooler's DOC_INFO_1 structure, the Desktop
 * Window Manager's window attribute numbers and the DrawText format flags. Their layout and values
 * must match Windows, because they are passed to native code.
 */
using System;
using System.Runtime.InteropServices;

namespace Native
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct DOC_INFO_1
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pDocName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pOutputFile;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pDataType;
    }

    enum DWMWA : int
    {
        NCRENDERING_ENABLED = 1,
        /// <summary>
        /// Each member after the first is one more than the one before, so NCRENDERING_POLICY is 2
        /// and FREEZE_REPRESENTATION is 15. Inserting or reordering a member shifts every later
        /// number.
        /// </summary>
        NCRENDERING_POLICY,
        TRANSITIONS_FORCEDISABLED,
        ALLOW_NCPAINT,
        CAPTION_BUTTON_BOUNDS,
        NONCLIENT_RTL_LAYOUT,
        FORCE_ICONIC_REPRESENTATION,
        FLIP3D_POLICY,
        EXTENDED_FRAME_BOUNDS,
        HAS_ICONIC_BITMAP,
        DISALLOW_PEEK,
        EXCLUDED_FROM_PEEK,
        CLOAK,
        CLOAKED,
        FREEZE_REPRESENTATION
    }

    [Flags]
    enum DT : uint
    {
        /// <summary>
        /// TOP and LEFT are zero, so they add nothing to a combination: CENTER | VCENTER |
        /// SINGLELINE is 0x25.
        /// </summary>
        TOP = 0x00000000,
        LEFT = 0x00000000,
        CENTER = 0x00000001,
        RIGHT = 0x00000002,
        VCENTER = 0x00000004,
        BOTTOM = 0x00000008,
        WORDBREAK = 0x00000010,
        SINGLELINE = 0x00000020,
        EXPANDTABS = 0x00000040,
        TABSTOP = 0x00000080,
        NOCLIP = 0x00000100,
        EXTERNALLEADING = 0x00000200,
        CALCRECT = 0x00000400,
        NOPREFIX = 0x00000800,
        INTERNAL = 0x00001000,
        EDITCONTROL = 0x00002000,
        PATH_ELLIPSIS = 0x00004000,
        END_ELLIPSIS = 0x00008000,
        MODIFYSTRING = 0x00010000,
        RTLREADING = 0x00020000,
        WORD_ELLIPSIS = 0x00040000,
        NOFULLWIDTHCHARBREAK = 0x00080000,
        HIDEPREFIX = 0x00100000,
        PREFIXONLY = 0x00200000,
    }
}
