using System;
using System.Runtime.InteropServices;

namespace Native
{
  /// <summary>
  /// One device of a device information set (setupapi); cbSize must be set to the struct size.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  internal struct SP_DEVINFO_DATA
  {
    public uint cbSize;
    public Guid ClassGuid;
    public uint DevInst;
    public IntPtr Reserved;
  }

  /// <summary>
  /// One device interface of a device information set; cbSize must be set to the struct size.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  internal struct SP_DEVICE_INTERFACE_DATA
  {
    public uint cbSize;
    public Guid InterfaceClassGuid;
    public uint Flags;
    public IntPtr Reserved;
  }

  /// <summary>
  /// The path of a device interface; cbSize is the fixed header size, not the buffer length.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
  internal struct SP_DEVICE_INTERFACE_DETAIL_DATA
  {
    public uint cbSize;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string DevicePath;
  }

  /// <summary>
  /// Registry properties of a device (SPDRP_ codes) read by SetupDiGetDeviceRegistryProperty.
  /// </summary>
  internal enum SetupDiGetDeviceRegistryPropertyEnum : uint
  {
    SPDRP_DEVICEDESC = 0x00000000,
    SPDRP_HARDWAREID = 0x00000001,
    SPDRP_COMPATIBLEIDS = 0x00000002,
    SPDRP_SERVICE = 0x00000004,
    SPDRP_CLASS = 0x00000007,
    SPDRP_CLASSGUID = 0x00000008,
    SPDRP_DRIVER = 0x00000009,
    SPDRP_MFG = 0x0000000B,
    SPDRP_FRIENDLYNAME = 0x0000000C,
    SPDRP_LOCATION_INFORMATION = 0x0000000D,
    SPDRP_PHYSICAL_DEVICE_OBJECT_NAME = 0x0000000E,
  }
}
