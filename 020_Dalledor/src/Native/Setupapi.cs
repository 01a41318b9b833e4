/*
 * Declares P/Invoke bindings to the Windows SetupAPI functions that list devices and read their
 * properties. A device information set handle from SetupDiGetClassDevs or
 * SetupDiCreateDeviceInfoList is the shared state. Devices in the set are walked by index with
 * SetupDiEnumDeviceInfo and their interfaces with SetupDiEnumDeviceInterfaces, and the property
 * and detail calls read from those entries. The set is released with SetupDiDestroyDeviceInfoList.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Native {
    [SuppressUnmanagedCodeSecurity]
    internal static class Setupapi {
        const string LibName = "setupapi.dll";

        const string SetupDiGetDeviceRegistryPropertyEntryPoint = "SetupDiGetDeviceRegistryProperty";
        /// <summary>
        /// The W suffix is spelled out, so this binding always reaches the UTF-16 export.
        /// </summary>
        const string SetupDiGetDevicePropertyEntryPoint = "SetupDiGetDevicePropertyW";
        const string SetupDiEnumDeviceInfoEntryPoint = "SetupDiEnumDeviceInfo";
        const string SetupDiCreateDeviceInfoListEntryPoint = "SetupDiCreateDeviceInfoList";
        const string SetupDiDestroyDeviceInfoListEntryPoint = "SetupDiDestroyDeviceInfoList";
        const string SetupDiEnumDeviceInterfacesEntryPoint = "SetupDiEnumDeviceInterfaces";
        const string SetupDiGetClassDevsEntryPoint = "SetupDiGetClassDevs";
        const string SetupDiGetDeviceInterfaceDetailEntryPoint = "SetupDiGetDeviceInterfaceDetail";

        #region -- SetupDiGetDeviceRegistryProperty --

        /// <summary>
        /// Works as a two-call read. With a null buffer and size 0 the call fails but sets
        /// requiredSize, and the caller then calls again with that many bytes. SetLastError is
        /// false, so Marshal.GetLastWin32Error does not reflect this call.
        /// </summary>
        [DllImport(LibName, SetLastError = false, EntryPoint = SetupDiGetDeviceRegistryPropertyEntryPoint)]
        public static extern bool SetupDiGetDeviceRegistryProperty(
            [In] IntPtr deviceInfoSet,
            [In] ref SP_DEVINFO_DATA deviceInfoData,
            [In] SetupDiGetDeviceRegistryPropertyEnum property,
            [Out, Optional] out uint propertyRegDataType,
            [Out, Optional] byte[] propertyBuffer,
            [In] uint propertyBufferSize,
            [Out, Optional] out uint requiredSize);

        #endregion -- SetupDiGetDeviceRegistryProperty --

        #region -- SetupDiGetDeviceProperty --

        /// <summary>
        /// Uses the same two-call sizing, keyed by a DEVPROPKEY. propertyDataType tells how to
        /// decode the returned bytes, and flags must be zero.
        /// </summary>
        [DllImport(LibName, SetLastError = true, EntryPoint = SetupDiGetDevicePropertyEntryPoint)]
        public static extern bool SetupDiGetDeviceProperty(
            [In] IntPtr deviceInfo,
            [In] ref SP_DEVINFO_DATA deviceInfoData,
            [In] ref DEVPROPKEY propkey,
            out ulong propertyDataType,
            [Out, Optional] byte[] propertyBuffer,
            [In] int propertyBufferSize,
            [Out, Optional] out int requiredSize,
            [In] uint flags);

        #endregion -- SetupDiGetDeviceProperty --

        #region -- SetupDiEnumDeviceInfo --

        /// <summary>
        /// Walks the devices of a set by index from 0. deviceInfoData.cbSize must be set before the
        /// call, and a false result with ERROR_NO_MORE_ITEMS marks the end.
        /// </summary>
        [DllImport(LibName, SetLastError = true, EntryPoint = SetupDiEnumDeviceInfoEntryPoint)]
        public static extern bool SetupDiEnumDeviceInfo(
            [In] IntPtr deviceInfoSet,
            [In] uint memberIndex,
            [In, Out] ref SP_DEVINFO_DATA deviceInfoData);

        #endregion -- SetupDiEnumDeviceInfo --

        #region -- SetupDiCreateDeviceInfoList --

        /// <summary>
        /// Creates an empty set, optionally bound to one setup class. The handle must later be
        /// freed with SetupDiDestroyDeviceInfoList.
        /// </summary>
        [DllImport(LibName, SetLastError = true, EntryPoint = SetupDiCreateDeviceInfoListEntryPoint)]
        public static extern IntPtr SetupDiCreateDeviceInfoList(
            [In, Optional] ref Guid classGuid,
            [In, Optional] int hwndParent);

        #endregion -- SetupDiCreateDeviceInfoList --

        #region -- SetupDiDestroyDeviceInfoList --

        /// <summary>
        /// Frees the set and all its elements, so any SP_DEVINFO_DATA taken from it is invalid
        /// afterwards.
        /// </summary>
        [DllImport(LibName, SetLastError = true, EntryPoint = SetupDiDestroyDeviceInfoListEntryPoint)]
        public static extern bool SetupDiDestroyDeviceInfoList(
            [In] IntPtr deviceInfoSet);

        #endregion -- SetupDiDestroyDeviceInfoList --

        #region -- SetupDiEnumDeviceInterfaces --

        /// <summary>
        /// deviceInfoData is passed by ref, so each call looks only at that one device's
        /// interfaces. Step the index from 0 until the call returns false.
        /// </summary>
        [DllImport(LibName, SetLastError = true, EntryPoint = SetupDiEnumDeviceInterfacesEntryPoint)]
        public static extern bool SetupDiEnumDeviceInterfaces(
            IntPtr deviceInfoSet,
            ref SP_DEVINFO_DATA deviceInfoData,
            ref Guid interfaceClassGuid,
            uint memberIndex,
            ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData);

        #endregion -- SetupDiEnumDeviceInterfaces --

        #region -- SetupDiGetClassDevs --

        /// <summary>
        /// Returns a new set handle that must be destroyed after use. Under CharSet.Auto the
        /// enumerator is marshaled as a platform string.
        /// </summary>
        [DllImport(LibName, SetLastError = true, CharSet = CharSet.Auto, EntryPoint = SetupDiGetClassDevsEntryPoint)]
        public static extern IntPtr SetupDiGetClassDevs(
            [In, Optional] ref Guid classGuid,
            [In, Optional, MarshalAs(UnmanagedType.LPTStr)] string enumerator,
            [In, Optional] IntPtr hwndParent,
            [In] DiGetClassFlags flags);

        #endregion -- SetupDiGetClassDevs --

        #region -- SetupDiGetDeviceInterfaceDetail --

        /// <summary>
        /// Raw-buffer overload. Pass IntPtr.Zero and size 0 to learn requiredSize, then pass
        /// unmanaged memory of that size whose first DWORD holds the detail header size.
        /// </summary>
        [DllImport(LibName, SetLastError = true, CharSet = CharSet.Auto, EntryPoint = SetupDiGetDeviceInterfaceDetailEntryPoint)]
        public static extern bool SetupDiGetDeviceInterfaceDetail(
            [In] IntPtr deviceInfoSet,
            [In] ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
            [Optional, In, Out] IntPtr deviceInterfaceDetailData,
            [In] uint deviceInterfaceDetailDataSize,
            [Optional, In, Out] ref uint requiredSize,
            [Optional, In, Out] IntPtr deviceInfoData);

        /// <summary>
        /// Struct overload that skips the device output by taking IntPtr.Zero for deviceInfoData.
        /// </summary>
        [DllImport(LibName, SetLastError = true, CharSet = CharSet.Auto, EntryPoint = SetupDiGetDeviceInterfaceDetailEntryPoint)]
        public static extern bool SetupDiGetDeviceInterfaceDetail(
            [In] IntPtr deviceInfoSet,
            [In] ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
            [Optional, In, Out] ref SP_DEVICE_INTERFACE_DETAIL_DATA deviceInterfaceDetailData,
            [In] uint deviceInterfaceDetailDataSize,
            [Optional, In, Out] ref uint requiredSize,
            [Optional, In, Out] IntPtr deviceInfoData);

        /// <summary>
        /// Struct overload that also fills deviceInfoData for the device that owns the interface.
        /// </summary>
        [DllImport(LibName, SetLastError = true, CharSet = CharSet.Auto, EntryPoint = SetupDiGetDeviceInterfaceDetailEntryPoint)]
        public static extern bool SetupDiGetDeviceInterfaceDetail(
            [In] IntPtr deviceInfoSet,
            [In] ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
            [Optional, In, Out] ref SP_DEVICE_INTERFACE_DETAIL_DATA deviceInterfaceDetailData,
            [In] uint deviceInterfaceDetailDataSize,
            [Optional, In, Out] ref uint requiredSize,
            [Optional, In, Out] ref SP_DEVINFO_DATA deviceInfoData);

        #endregion -- SetupDiGetDeviceInterfaceDetail --
    }
}
