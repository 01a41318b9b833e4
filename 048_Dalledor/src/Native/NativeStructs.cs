using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Native
{
	/// <summary>
	/// Relationship values used when looking up a related window.
	/// </summary>
	enum GW : uint
	{
		CHILD = 5,
		ENABLEDPOPUP = 6,
		HWNDFIRST = 0,
		HWNDLAST = 1,
		HWNDNEXT = 2,
		HWNDPREV = 3,
		OWNER = 4,
	}

	/// <summary>
	/// Stream kinds for backup operations. The values are out of order but each is fixed.
	/// </summary>
	internal enum BACKUP : int
	{
		ALTERNATE_DATA = 4,
		DATA = 1,
		EA_DATA = 2,
		LINK = 5,
		OBJECT_ID = 7,
		PROPERTY_DATA = 6,
		REPARSE_DATA = 8,
		SECURITY_DATA = 3,
		SPARSE_BLOCK = 9,
		TXFS_DATA = 10,
	}

	/// <summary>
	/// Compression field values for a bitmap header.
	/// </summary>
	enum DibCompression : uint
	{
		RGB = 0,
		RLE8 = 1,
		RLE4 = 2,
		BITFIELDS = 3,
		JPEG = 4,
		PNG = 5,
	}


	enum DibUsage : uint
	{
		DIB_RGB_COLORS = 0,
		DIB_PAL_COLORS = 1
	}

	/// <summary>
	/// Contains the width of a character in a TrueType font.
	/// </summary>
	[StructLayout( LayoutKind.Sequential )]
	struct ABC
	{
		/// <summary>
		/// Describes left offset of a glyph.
		/// </summary>
		public int abcA;

		/// <summary>
		/// Width of glyph in logical units.
		/// </summary>
		public uint abcB;

		/// <summary>
		/// Describes right offset of a glyph.
		/// </summary>
		public int abcC;
	}

	[Flags]
	enum ETO : uint
	{
		None = 0x00000000,
		CLIPPED = 0x00000004,
		GLYPH_INDEX = 0x00000010,
		IGNORELANGUAGE = 0x00001000,
		NUMERICSLATIN = 0x00000800,
		NUMERICSLOCAL = 0x00000400,
		OPAQUE = 0x0002,
		PDY = 0x00002000,
		RTLREADING = 0x00000080,
	}

	/// <summary>
	/// ALL equals CAPTION combined with TRAY. TIMERNOFG equals 0xC, which includes the TIMER bit.
	/// </summary>
	[Flags]
	enum FLASHW : int
	{
		ALL = 0x00000003,
		CAPTION = 0x00000001,
		STOP = 0,
		TIMER = 0x00000004,
		TIMERNOFG = 0x0000000C,
		TRAY = 0x00000002,
	}

	/// <summary>
	/// CONTINUOUS is the top bit of a uint, so the enum must stay unsigned.
	/// </summary>
	[Flags]
	enum ES : uint
	{
		SYSTEM_REQUIRED = 0x00000001,       // Forces the system to be in the working state by resetting the system idle timer.
		DISPLAY_REQUIRED = 0x00000002,      // Forces the display to be on by resetting the display idle timer.
		USER_PRESENT = 0x00000004,          // Obsolete
		AWAYMODE_REQUIRED = 0x00000040,     // Enables away mode. This value must be specified with ES_CONTINUOUS.
		CONTINUOUS = 0x80000000,            // Informs the system that the state being set should remain in effect until the next call that uses ES_CONTINUOUS and one of the other state flags is cleared.
	};

	/// <summary>
	/// The header is followed by 1024 bytes of colour table, packed with no gaps.
	/// </summary>
	[StructLayout( LayoutKind.Sequential, Pack = 1 )]
	unsafe struct BITMAPINFO256
	{
		public BITMAPINFOHEADER bmiHeader;
		/// <summary>
		/// A fixed buffer makes the struct unsafe, so it can only be used in an unsafe context.
		/// </summary>
		public fixed byte bmiColors[1024];
	}

	/// <summary>
	/// ALL is zero, so a check with HasFlag(ALL) is always true.
	/// </summary>
	[Flags]
	enum CWP : int
	{
		ALL = 0x0000,
		SKIPDISABLED = 0x0002,
		SKIPINVISIBLE = 0x0001,
		SKIPTRANSPARENT = 0x0004
	}

	[Flags]
	enum CS : int
	{
		BYTEALIGNCLIENT = 0x1000,
		BYTEALIGNWINDOW = 0x2000,
		CLASSDC = 0x0040,
		DBLCLKS = 0x0008,
		DROPSHADOW = 0x00020000,
		GLOBALCLASS = 0x4000,
		HREDRAW = 0x0002,
		NOCLOSE = 0x0200,
		OWNDC = 0x0020,
		PARENTDC = 0x0080,
		SAVEBITS = 0x0800,
		VREDRAW = 0x0001
	}

	/// <summary>
	/// Background mode used when drawing text.
	/// </summary>
	enum BkMode
	{
		TRANSPARENT = 1,
		OPAQUE = 2
	}

	/// <summary>
	/// REMOTE is a high bit that can be combined with the other type values.
	/// </summary>
	enum FILE_TYPE
	{
		CHAR = 0x0002,
		DISK = 0x0001,
		PIPE = 0x0003,
		REMOTE = 0x8000,
		UNKNOWN = 0x0000,
	}

	/// <summary>
	/// Flags selecting which thumbnail properties are applied.
	/// </summary>
	[Flags]
	enum DWM_TNP
	{
		RECTDESTINATION = 1,
		RECTSOURCE = 2,
		OPACITY = 4,
		VISIBLE = 8,
		SOURCECLIENTAREAONLY = 0x00000010
	}

	enum DWM_EC
	{
		DISABLECOMPOSITION = 0,
		ENABLECOMPOSITION = 1
	}

	[Flags]
	enum AW
	{
		ACTIVATE = 0x00020000,
		BLEND = 0x00080000,
		CENTER = 0x00000010,
		HIDE = 0x00010000,
		HOR_POSITIVE = 0x00000001,
		HOR_NEGATIVE = 0x00000002,
		SLIDE = 0x00040000,
		VER_POSITIVE = 0x00000004,
		VER_NEGATIVE = 0x00000008
	}

	enum DWMNCRP : int
	{
		USEWINDOWSTYLE,
		DISABLED,
		ENABLED
	}

	/// <summary>
	/// Pack 1 with the Bool fields marshalled as 4-byte BOOL values.
	/// </summary>
	[StructLayout( LayoutKind.Sequential, Pack = 1 )]
	struct DWM_BLURBEHIND
	{
		/// <summary>
		/// This must name the fields being set, or the other values are ignored.
		/// </summary>
		public DWM_BB dwFlags;

		[MarshalAs( UnmanagedType.Bool )]
		public bool fEnable;

		public IntPtr hRgnBlur;

		[MarshalAs( UnmanagedType.Bool )]
		public bool fTransitionOnMaximized;
	}

	[Flags]
	enum DWM_BB : int
	{
		ENABLE = 1,
		BLURREGION = 2,
		TRANSITIONONMAXIMIZED = 4,
	}

	/// <summary>
	/// Controls how a window is treated by Flip3D.
	/// </summary>
	enum DWMFLIP3D : int
	{
		/// <summary>Flip3D uses the same z-order that is used during the Alt+Tab action.</summary>
		DEFAULT = 0x0,

		/// <summary>Flip3D excludes the specified window and all windows beneath it in the z-order from the penalty box state.</summary>
		EXCLUDEBELOW = 0x1,

		/// <summary>Flip3D excludes the specified window and all windows above it in the z-order from being penalty boxed.</summary>
		EXCLUDEABOVE = 0x2
	}

	[Flags]
	enum DWM_CLOAKED
	{
		/// <summary>The window is cloaked because the application has cloaked itself.</summary>
		APP = 0x00000001,

		/// <summary>The window is cloaked because the shell has cloaked it (the window is on a different virtual desktop than the current virtual desktop).</summary>
		SHELL = 0x00000002,

		/// <summary>The window is cloaked because its owner window is cloaked or hidden.</summary>
		INHERITED = 0x00000004
	}

	/// <summary>
	/// Device type stored in a broadcast header.
	/// </summary>
	enum DBCH_DEVICETYPE : uint
	{
		DBT_DEVTYP_DEVICEINTERFACE = 0x00000005,  // device interface class
		DBT_DEVTYP_HANDLE = 0x00000006,  // file system handle
		DBT_DEVTYP_OEM = 0x00000000,  // OEM- or IHV-defined device type
		DBT_DEVTYP_PORT = 0x00000003,  // port device(serial or parallel)
		DBT_DEVTYP_VOLUME = 0x00000002   // logical volume
	}

	enum DBCV_FLAGS : ushort
	{
		DBTF_MEDIA = 0x0001,   // Change affects media in drive
		DBTF_NET = 0x0002,   // Change affects network resource
	}

	/// <summary>
	/// Common header. dbch_Size must hold the size of the full structure being sent.
	/// </summary>
	struct DEV_BROADCAST_HDR
	{
		public uint dbch_Size;
		public DBCH_DEVICETYPE dbch_DeviceType;
		public uint dbch_Reserved;
	}

	/// <summary>
	/// Shares its first three fields with DEV_BROADCAST_HDR, so it can be read through the header.
	/// </summary>
	struct DEV_BROADCAST_VOLUME
	{
		public uint dbch_Size;
		public DBCH_DEVICETYPE dbch_Devicetype;
		public uint dbch_Reserved;
		/// <summary>
		/// Bit n set means drive letter number n, so bit 0 is A.
		/// </summary>
		public uint dbch_Unitmask;            // a bit array of logical drives
		public DBCV_FLAGS dbch_Flags;
	}

	/// <summary>
	/// A property key is made of a format GUID plus a property id.
	/// </summary>
	struct DEVPROPKEY
	{
		public Guid fmtid;
		public uint pid;
	}


	/// <summary>
	/// DIGCF_DEFAULT is valid only when DIGCF_DEVICEINTERFACE is also set.
	/// </summary>
	[Flags]
	enum DiGetClassFlags : uint
	{
		DIGCF_DEFAULT = 0x00000001,  // only valid with DIGCF_DEVICEINTERFACE
		DIGCF_PRESENT = 0x00000002,
		DIGCF_ALLCLASSES = 0x00000004,
		DIGCF_PROFILE = 0x00000008,
		DIGCF_DEVICEINTERFACE = 0x00000010,
	}

}
