/*
 * Win32 interop definitions. They include backup stream ids, GDI character widths, DWM policy and
 * blur-behind flags, window animation and class-style flags, and device-change broadcast headers.
 * Field order and the underlying enum sizes must stay as they are, because these types mirror
 * native layouts. Most types here use the default internal access.
 */
using System;
using System.Runtime.InteropServices;

namespace Native
{
    /// <summary>
    /// Starts at 1, and each later member counts up by one, so TXFS_DATA is 10.
    /// </summary>
    enum BACKUP : int
    {
        DATA = 1,
        EA_DATA,
        SECURITY_DATA,
        ALTERNATE_DATA,
        LINK,
        PROPERTY_DATA,
        OBJECT_ID,
        REPARSE_DATA,
        SPARSE_BLOCK,
        TXFS_DATA,
    }

    /// <summary>
    /// GDI character width record: the A and C spacings are signed and can be negative, while the B
    /// glyph width is unsigned.
    /// </summary>
    struct ABC
    {
        public int abcA;
        public uint abcB;
        public int abcC;
    }

    /// <summary>
    /// Implicit values 0, 1 and 2, in this order.
    /// </summary>
    enum DWMNCRP : int
    {
        USEWINDOWSTYLE,
        DISABLED,
        ENABLED
    }

    /// <summary>
    /// Implicit values 0, 1 and 2.
    /// </summary>
    enum DWMFLIP3D : int
    {
        DEFAULT,
        EXCLUDEBELOW,
        EXCLUDEABOVE
    }

    // https://learn.microsoft.com/en-us/windows/win32/api/dwmapi/ns-dwmapi-dwm_blurbehind
    [Flags]
    enum DWM_BB : int
    {
        /// <summary>
        /// Combine these bits in the flags field of the blur-behind structure.
        /// </summary>
        ENABLE = 1,
        BLURREGION = 2,
        TRANSITIONONMAXIMIZED = 4
    }

    [Flags]
    enum AW : int
    {
        /// <summary>
        /// Direction bits combine with SLIDE or BLEND in the higher bits, for example SLIDE |
        /// HOR_POSITIVE = 0x00040001.
        /// </summary>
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

    [Flags]
    enum CWP : int
    {
        /// <summary>
        /// ALL is 0, so it means no skip flags and cannot be tested with HasFlag.
        /// </summary>
        ALL = 0x0000,
        SKIPINVISIBLE = 0x0001,
        SKIPDISABLED = 0x0002,
        SKIPTRANSPARENT = 0x0004
    }

    [Flags]
    enum CS : int
    {
        /// <summary>
        /// Window class style bits; they OR together into one int.
        /// </summary>
        VREDRAW = 0x0001,
        HREDRAW = 0x0002,
        DBLCLKS = 0x0008,
        OWNDC = 0x0020,
        CLASSDC = 0x0040,
        PARENTDC = 0x0080,
        NOCLOSE = 0x0200,
        SAVEBITS = 0x0800,
        BYTEALIGNCLIENT = 0x1000,
        BYTEALIGNWINDOW = 0x2000,
        GLOBALCLASS = 0x4000,
        DROPSHADOW = 0x00020000
    }

    /// <summary>
    /// Backed by uint, so that it fills four bytes the way a native DWORD does.
    /// </summary>
    enum DBCH_DEVICETYPE : uint
    {
        DBT_DEVTYP_OEM = 0x00000000,  // oem-defined device type
        DBT_DEVTYP_VOLUME = 0x00000002,  // logical volume
        DBT_DEVTYP_PORT = 0x00000003,  // serial, parallel
        DBT_DEVTYP_DEVICEINTERFACE = 0x00000005,  // device interface class
        DBT_DEVTYP_HANDLE = 0x00000006   // file system handle
    }

    /// <summary>
    /// Common header for device-change broadcasts. dbch_DeviceType tells which larger struct the
    /// header starts.
    /// </summary>
    struct DEV_BROADCAST_HDR
    {
        public uint dbch_Size;
        public DBCH_DEVICETYPE dbch_DeviceType;
        public uint dbch_Reserved;
    }

    /// <summary>
    /// Backed by ushort, which gives this field two bytes inside DEV_BROADCAST_VOLUME.
    /// </summary>
    enum DBCV_FLAGS : ushort
    {
        DBTF_MEDIA = 0x0001,  // media comings and goings
        DBTF_NET = 0x0002,  // network volume
    }

    /// <summary>
    /// Repeats the header fields first so it can be read through DEV_BROADCAST_HDR.
    /// </summary>
    struct DEV_BROADCAST_VOLUME
    {
        public uint dbch_Size;
        public DBCH_DEVICETYPE dbch_Devicetype;
        public uint dbch_Reserved;
        /// <summary>
        /// One bit per drive letter: bit 0 is A, so 0x4 means C.
        /// </summary>
        public uint dbch_Unitmask;
        public DBCV_FLAGS dbch_Flags;
    }

    enum BkMode : int
    {
        /// <summary>
        /// TRANSPARENT is 1 and OPAQUE follows as 2.
        /// </summary>
        TRANSPARENT = 1,
        OPAQUE
    }

    /// <summary>
    /// Property key: a format GUID plus a property id within that format.
    /// </summary>
    struct DEVPROPKEY
    {
        public System.Guid fmtid;
        public uint pid;
    }
}
