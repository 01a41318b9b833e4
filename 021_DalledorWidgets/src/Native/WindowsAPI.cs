/*
 * Win32 interop declarations: sequential structs whose field order fixes their memory layout, and
 * enums of native constants. Several enums are marked Flags so their bits can be OR-ed, and some
 * take uint or ushort bases to set their width. Warnings 0649 and 0169 are turned off because
 * these struct fields are not assigned or read in this code.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;




namespace Native
{
    #pragma warning disable 0649
    #pragma warning disable 0169

    [StructLayout(LayoutKind.Sequential)]
    internal struct ABC
    {
        /// <summary>
        /// abcA and abcC are signed Int32 while abcB is UInt32, and sequential layout keeps them in
        /// A, B, C order.
        /// </summary>
        public Int32 abcA;
        public UInt32 abcB;
        public Int32 abcC;
    }

    [Flags]
    internal enum AW
    {
        HOR_POSITIVE = 0x00000001,
        HOR_NEGATIVE = 0x00000002,
        VER_POSITIVE = 0x00000004,
        VER_NEGATIVE = 0x00000008,
        CENTER = 0x00000010,
        HIDE = 0x00010000,
        ACTIVATE = 0x00020000,
        SLIDE = 0x00040000,
        BLEND = 0x00080000
    }

    /// <summary>
    /// Not Flags: values run from 1 to 10, and each is a separate value rather than a bit to
    /// combine.
    /// </summary>
    internal enum BACKUP
    {
        DATA = 1,
        EA_DATA = 2,
        SECURITY_DATA = 3,
        ALTERNATE_DATA = 4,
        LINK = 5,
        PROPERTY_DATA = 6,
        OBJECT_ID = 7,
        REPARSE_DATA = 8,
        SPARSE_BLOCK = 9,
        TXFS_DATA = 10
    }

    internal enum BkMode
    {
        TRANSPARENT = 1,
        OPAQUE = 2
    }

    /// <summary>
    /// Pack = 1 removes padding, so bmiColors follows bmiHeader with no gap.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct BITMAPINFO256
    {
        public BITMAPINFOHEADER bmiHeader;

        /// <summary>
        /// Size = 1024 reserves a 1024-byte block though only one byte field is declared, so
        /// FixedElementField is just the block's first byte and the rest is reached by offset from
        /// it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 1024)]
        [UnsafeValueType]
        public struct _bmiColors
        {
            public byte FixedElementField;
        }

        public _bmiColors bmiColors;
    }

    /// <summary>
    /// Listed out of numeric order, but each value is a single distinct bit, so any set of them can
    /// be OR-ed.
    /// </summary>
    [Flags]
    internal enum CS
    {
        BYTEALIGNCLIENT = 0x00001000,
        BYTEALIGNWINDOW = 0x00002000,
        CLASSDC = 0x00000040,
        DBLCLKS = 0x00000008,
        DROPSHADOW = 0x00020000,
        GLOBALCLASS = 0x00004000,
        HREDRAW = 0x00000002,
        NOCLOSE = 0x00000200,
        OWNDC = 0x00000020,
        PARENTDC = 0x00000080,
        SAVEBITS = 0x00000800,
        VREDRAW = 0x00000001
    }

    /// <summary>
    /// ALL is 0, so it means no skip bits are set, and HasFlag(ALL) is true for any value.
    /// </summary>
    [Flags]
    internal enum CWP
    {
        ALL = 0x0000,
        SKIPINVISIBLE = 0x0001,
        SKIPDISABLED = 0x0002,
        SKIPTRANSPARENT = 0x0004
    }

    internal enum DBCH_DEVICETYPE : uint
    {
        DBT_DEVTYP_DEVICEINTERFACE = 0x00000005,
        DBT_DEVTYP_HANDLE = 0x00000006,
        DBT_DEVTYP_OEM = 0x00000000,
        DBT_DEVTYP_PORT = 0x00000003,
        DBT_DEVTYP_VOLUME = 0x00000002
    }

    internal enum DBCV_FLAGS : ushort
    {
        DBTF_MEDIA = 0x0001,
        DBTF_NET = 0x0002
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DEVPROPKEY
    {
        public Guid fmtid;
        public UInt32 pid;
    }

    /// <summary>
    /// DEV_BROADCAST_VOLUME starts with these same three fields, so a buffer can be read as this
    /// header first and dbch_DeviceType checked before it is read as the fuller struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DEV_BROADCAST_HDR
    {
        public UInt32 dbch_Size;
        public DBCH_DEVICETYPE dbch_DeviceType;
        public UInt32 dbch_Reserved;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DEV_BROADCAST_VOLUME
    {
        public UInt32 dbch_Size;
        public DBCH_DEVICETYPE dbch_Devicetype;
        public UInt32 dbch_Reserved;
        public UInt32 dbch_Unitmask;
        /// <summary>
        /// The ushort base of DBCV_FLAGS makes this trailing field two bytes wide.
        /// </summary>
        public DBCV_FLAGS dbch_Flags;
    }

    internal enum DWMFLIP3D
    {
        DEFAULT = 0x00000000,
        EXCLUDEBELOW = 0x00000001,
        EXCLUDEABOVE = 0x00000002
    }

    internal enum DWMNCRP
    {
        USEWINDOWSTYLE = 0x00000000,
        DISABLED = 0x00000001,
        ENABLED = 0x00000002
    }

    [Flags]
    internal enum DWM_BB
    {
        ENABLE = 0x00000001,
        BLURREGION = 0x00000002,
        TRANSITIONONMAXIMIZED = 0x00000004
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DWM_BLURBEHIND
    {
        public DWM_BB dwFlags;

        /// <summary>
        /// MarshalAs Bool marshals the Boolean as a four-byte integer, zero for false.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean fEnable;

        public IntPtr hRgnBlur;

        [MarshalAs(UnmanagedType.Bool)]
        public Boolean fTransitionOnMaximized;
    }

    [Flags]
    internal enum DWM_CLOAKED
    {
        APP = 0x00000001,
        SHELL = 0x00000002,
        INHERITED = 0x00000004
    }

    internal enum DWM_EC
    {
        DISABLECOMPOSITION = 0,
        ENABLECOMPOSITION = 1
    }

    [Flags]
    internal enum DWM_TNP
    {
        RECTDESTINATION = 0x00000001,
        RECTSOURCE = 0x00000002,
        OPACITY = 0x00000004,
        VISIBLE = 0x00000008,
        SOURCECLIENTAREAONLY = 0x00000010
    }

    [Flags]
    internal enum DiGetClassFlags : uint
    {
        DIGCF_DEFAULT = 0x00000001,
        DIGCF_PRESENT = 0x00000002,
        DIGCF_ALLCLASSES = 0x00000004,
        DIGCF_PROFILE = 0x00000008,
        DIGCF_DEVICEINTERFACE = 0x00000010
    }

    internal enum DibCompression : uint
    {
        RGB = 0,
        RLE8 = 1,
        RLE4 = 2,
        BITFIELDS = 3,
        JPEG = 4,
        PNG = 5
    }

    internal enum DibUsage : uint
    {
        DIB_RGB_COLORS = 0,
        DIB_PAL_COLORS = 1
    }

    /// <summary>
    /// The uint base lets CONTINUOUS take the top bit, 0x80000000, which is beyond int's maximum;
    /// for example CONTINUOUS | DISPLAY_REQUIRED is 0x80000002.
    /// </summary>
    [Flags]
    internal enum ES : uint
    {
        CONTINUOUS = 0x80000000,
        SYSTEM_REQUIRED = 0x00000001,
        DISPLAY_REQUIRED = 0x00000002,
        USER_PRESENT = 0x00000004,
        AWAYMODE_REQUIRED = 0x00000040
    }

    [Flags]
    internal enum ETO : uint
    {
        None = 0,
        CLIPPED = 0x0004,
        GLYPH_INDEX = 0x0010,
        IGNORELANGUAGE = 0x1000,
        /// <summary>
        /// NUMERICSLATIN and RTLREADING have different values, so they can be told apart in a
        /// combined value.
        /// </summary>
        NUMERICSLATIN = 0x0800,
        NUMERICSLOCAL = 0x0400,
        OPAQUE = 0x0002,
        PDY = 0x2000,
        RTLREADING = 0x0080
    }

    internal enum FILE_TYPE
    {
        CHAR = 0x0002,
        DISK = 0x0001,
        PIPE = 0x0003,
        REMOTE = 0x8000,
        UNKNOWN = 0x0000
    }

    /// <summary>
    /// ALL is CAPTION | TRAY (1 | 2 = 3), TIMERNOFG is 0x0C and holds TIMER's 0x04 bit plus 0x08,
    /// and STOP is 0, the value with no bits.
    /// </summary>
    [Flags]
    internal enum FLASHW
    {
        CAPTION = 0x00000001,
        TRAY = 0x00000002,
        ALL = 0x00000003,
        TIMER = 0x00000004,
        TIMERNOFG = 0x0000000C,
        STOP = 0
    }

    internal enum GW : uint
    {
        HWNDFIRST = 0,
        HWNDLAST = 1,
        HWNDNEXT = 2,
        HWNDPREV = 3,
        OWNER = 4,
        CHILD = 5,
        ENABLEDPOPUP = 6
    }

    #pragma warning restore 0649
    #pragma warning restore 0169
}
