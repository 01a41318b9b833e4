using System;
using System.Runtime.InteropServices;

namespace Guardant
{
    // Types of the Guardant dongle API (GrdApi), written from how this library calls it. The values
    // are this project's own and must match the stand-ins built for runs here
    // (stubs/grdapi/grdapi.c, stubs/grdspactivate/grdspactivate.c).

    /// <summary>Error codes returned by the GrdApi functions; OK is success.</summary>
    internal enum GrdE
    {
        OK = 0,
        DongleNotFound = 1,
        AllDonglesFound = 2,
        NoService = 3,
        AlreadyInitialized = 4,
    }

    /// <summary>Error codes of the activation library (grdspactivate); zero is success.</summary>
    internal enum GrdSpE : uint
    {
        GrdSP_InvalidSerialNumber = 128,
        GrdSP_AlreadyActivated = 129,
        GrdSP_InvalidVendor = 130,
        GrdSP_InvalidProgramNumber = 131,
        GrdSP_SerialNumberLenWrong = 132,
        GrdSP_InvalidFileFormat = 133,
        GrdSP_TrialReactivationExpired = 134,
        GrdSP_InvalidVendorPassword = 135,
        GrdSP_CantOpenFile = 136,
        GrdSP_ActivationRequestFailed = 137,
        GrdSP_LicenseFileNotFound = 138,
        GrdSP_DongleDoesNotExist = 139,
        GrdSP_KeyResourceExhaust = 140,
        GrdSP_InvalidSerialNumberStatus = 141,
    }

    /// <summary>Where dongles are searched: local ports and/or the network.</summary>
    [Flags]
    internal enum GrdFMR : uint
    {
        Local = 1,
        Remote = 2,
    }

    /// <summary>Search criteria; ALL (no bit) finds every dongle.</summary>
    [Flags]
    internal enum GrdFM : uint
    {
        ALL = 0,
        NProg = 0x01,
        ID = 0x02,
        SN = 0x04,
        Ver = 0x08,
        Mask = 0x10,
    }

    /// <summary>Dongle models to search; ALL takes any model.</summary>
    [Flags]
    public enum GrdFMM : uint
    {
        ALL = 0,
    }

    /// <summary>Dongle interfaces to search; ALL takes any interface.</summary>
    [Flags]
    internal enum GrdFMI : uint
    {
        ALL = 0,
    }

    /// <summary>Dongle type searched.</summary>
    internal enum GrdDT : uint
    {
        DOS = 0,
    }

    /// <summary>Handle creation mode.</summary>
    internal enum GrdCHM : uint
    {
        MultiThread = 1,
    }

    /// <summary>Where a search starts: from the first dongle or after the last one found.</summary>
    internal enum GrdF : uint
    {
        First = 0,
        Next = 1,
    }

    /// <summary>Login mode.</summary>
    internal enum GrdLM : uint
    {
        PerProcess = 0,
    }

    /// <summary>Memory work mode: user area (UAM) or system area (SAM).</summary>
    internal enum GrdWM : uint
    {
        UAM = 0,
        SAM = 1,
    }

    /// <summary>Work mode flags.</summary>
    internal enum GrdWMFM : uint
    {
        DriverAuto = 0,
    }

    /// <summary>Addresses of single bytes in the system area (SAM).</summary>
    internal enum GrdSAM : uint
    {
        byNumFunc = 10,
    }

    /// <summary>Software cipher algorithms.</summary>
    internal enum GrdSC : uint
    {
        AES256 = 1,
    }

    /// <summary>Language of error messages.</summary>
    internal enum GrdLNG : uint
    {
        English = 0,
    }

    /// <summary>Dongle global flags.</summary>
    [Flags]
    internal enum GrdGF : ushort
    {
        HID = 0x01,
    }

    /// <summary>Messages passed to a dongle notification callback.</summary>
    internal enum GrdNotifyMessage : int
    {
        DongleArrived = 1,
        DongleRemoved = 2,
    }

    /// <summary>Called by the library when a dongle arrives or is removed.</summary>
    [UnmanagedFunctionPointer(CallingConvention.Winapi)]
    internal delegate int GrdDongleNotifyCallBackDelegate(nint address, GrdNotifyMessage message);

    /// <summary>What a search reports about the dongle it found.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct FindInfo
    {
        public uint dwID;
        public byte byNProg;
        public byte byVer;
        public ushort wMask;
        public byte byMaxNetRes;
        public ushort wRealNetRes;
        public GrdGF wGlobalFlags;
    }

    /// <summary>Date and time as the library reports it (a Win32 SYSTEMTIME layout).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct GrdSystemTime
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }
}
