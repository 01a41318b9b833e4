/*
 * Wraps the exported functions of the Guardant dongle library as static methods that return the
 * library's GrdE code. The static constructor finds the library file for the process bitness and
 * binds each export into a read-only delegate field before any wrapper can run. Each public method
 * forwards to its delegate and adapts managed types on the way: arrays are pinned and passed as
 * raw pointers, narrow integers are widened to uint, an int result becomes a bool, and a
 * StringBuilder receives formatted messages. The class keeps no state besides these delegates.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Guardant
{
    /// <summary>
    /// The Guardant dongle API. The native library lies beside this assembly, in x64 or x86 to
    /// match the process (x64/grdapi.dll); each export is bound once through PlatformInvoker in the
    /// static constructor, and is looked up at its first call.
    /// </summary>
    internal static class GrdApi
    {
        /// <summary>
        /// Capacity of the message buffer in GrdFormatMessage. The same capacity is passed to the
        /// library as the buffer length, so the buffer and the length it is told always agree.
        /// </summary>
        private const int MessageBufferLength = 512;

        /// <summary>
        /// Builds the full path to grdapi.dll. For a 64-bit process in a folder "bin", it gives
        /// bin/x64/grdapi.dll. If GetDirectoryName returns null, as it does for a root path, the
        /// path is relative to the working directory.
        /// </summary>
        private static string LibraryPath()
        {
            // CodeBase is where the assembly was loaded from, also when a test runner runs a shadow
            // copy of it.
            var assemblyFile = new Uri(typeof(GrdApi).Assembly.CodeBase).LocalPath;
            return Path.Combine(Path.GetDirectoryName(assemblyFile) ?? string.Empty, Environment.Is64BitProcess ? "x64" : "x86", "grdapi.dll");
        }

        /// <summary>
        /// One delegate type per export signature. Exports with the same shape share a type:
        /// HandleOnly serves close, logout, check and unregister. Handles are nint, so they are
        /// pointer-sized in both x86 and x64 processes.
        /// </summary>
        private static class Signatures
        {
            public delegate GrdE Startup(GrdFMR remoteMode);
            public delegate GrdE NoArgs();
            public delegate nint CreateHandle(GrdCHM mode);
            public delegate GrdE HandleOnly(nint handle);
            public delegate int IsValidHandle(nint handle);
            public delegate GrdE SetAccessCodes(nint handle, uint publicCode, uint privateReadCode);
            public delegate GrdE SetFindMode(nint handle, GrdFMR remoteMode, GrdFM flags, uint programNumber, uint id, uint serialNumber, uint version, uint bitMask, GrdDT type, GrdFMM models, GrdFMI interfaces);
            /// <summary>
            /// FindInfo is passed by ref, so the struct is marshalled both into and out of the
            /// call.
            /// </summary>
            public delegate GrdE Find(nint handle, GrdF mode, out uint id, ref FindInfo findInfo);
            public delegate GrdE Login(nint handle, uint licenseModule, GrdLM mode);
            public delegate GrdE SetWorkMode(nint handle, GrdWM workMode, GrdWMFM modeFlags);
            /// <summary>
            /// The data parameter is a raw address. The GrdRead wrappers pin a managed buffer, or
            /// take the address of a local, before they pass it.
            /// </summary>
            public delegate GrdE Read(nint handle, uint address, uint length, nint data);
            public delegate GrdE PIRead(nint handle, uint itemNumber, uint address, uint length, nint data, uint readPassword);
            public delegate GrdE PIGetTimeLimit(nint handle, uint itemNumber, out GrdSystemTime time);
            public delegate GrdE TransformEx(nint handle, uint algorithm, uint length, nint data, uint method, uint ivLength, nint iv);
            public delegate GrdE CryptEx(nint handle, GrdSC algorithm, uint length, nint data, uint method, nint iv, nint key, nint context);
            public delegate GrdE FormatMessage(GrdE errorCode, GrdLNG language, StringBuilder buffer, int bufferLength);
            public delegate GrdE RegisterNotification(nint handle, GrdDongleNotifyCallBackDelegate callback);
        }

        private static readonly Signatures.Startup _startup;
        private static readonly Signatures.NoArgs _cleanup;
        private static readonly Signatures.NoArgs _initializeNotificationApi;
        private static readonly Signatures.NoArgs _uninitializeNotificationApi;
        private static readonly Signatures.CreateHandle _createHandle;
        private static readonly Signatures.HandleOnly _closeHandle;
        private static readonly Signatures.IsValidHandle _isValidHandle;
        private static readonly Signatures.SetAccessCodes _setAccessCodes;
        private static readonly Signatures.SetFindMode _setFindMode;
        private static readonly Signatures.Find _find;
        private static readonly Signatures.Login _login;
        private static readonly Signatures.HandleOnly _logout;
        private static readonly Signatures.HandleOnly _check;
        private static readonly Signatures.SetWorkMode _setWorkMode;
        private static readonly Signatures.Read _read;
        private static readonly Signatures.PIRead _piRead;
        private static readonly Signatures.PIGetTimeLimit _piGetTimeLimit;
        private static readonly Signatures.TransformEx _transformEx;
        private static readonly Signatures.CryptEx _cryptEx;
        private static readonly Signatures.FormatMessage _formatMessage;
        private static readonly Signatures.RegisterNotification _registerNotification;
        private static readonly Signatures.HandleOnly _unregisterNotification;

        /// <summary>
        /// If any Bind throws, the type initializer fails. Every later use of GrdApi then throws
        /// TypeInitializationException instead of calling the library.
        /// </summary>
        static GrdApi()
        {
            var dll = LibraryPath();
            PlatformInvoker.Bind(out _startup, "GrdStartup", dll);
            PlatformInvoker.Bind(out _cleanup, "GrdCleanup", dll);
            PlatformInvoker.Bind(out _initializeNotificationApi, "GrdInitializeNotificationApi", dll);
            PlatformInvoker.Bind(out _uninitializeNotificationApi, "GrdUnInitializeNotificationApi", dll);
            PlatformInvoker.Bind(out _createHandle, "GrdCreateHandle", dll);
            PlatformInvoker.Bind(out _closeHandle, "GrdCloseHandle", dll);
            PlatformInvoker.Bind(out _isValidHandle, "GrdIsValidHandle", dll);
            PlatformInvoker.Bind(out _setAccessCodes, "GrdSetAccessCodes", dll);
            PlatformInvoker.Bind(out _setFindMode, "GrdSetFindMode", dll);
            PlatformInvoker.Bind(out _find, "GrdFind", dll);
            PlatformInvoker.Bind(out _login, "GrdLogin", dll);
            PlatformInvoker.Bind(out _logout, "GrdLogout", dll);
            PlatformInvoker.Bind(out _check, "GrdCheck", dll);
            PlatformInvoker.Bind(out _setWorkMode, "GrdSetWorkMode", dll);
            PlatformInvoker.Bind(out _read, "GrdRead", dll);
            PlatformInvoker.Bind(out _piRead, "GrdPI_Read", dll);
            PlatformInvoker.Bind(out _piGetTimeLimit, "GrdPI_GetTimeLimit", dll);
            PlatformInvoker.Bind(out _transformEx, "GrdTransformEx", dll);
            PlatformInvoker.Bind(out _cryptEx, "GrdCryptEx", dll);
            // The ANSI export is bound. The delegate's StringBuilder parameter uses default
            // marshalling, which is ANSI, so the two match.
            PlatformInvoker.Bind(out _formatMessage, "GrdFormatMessageA", dll);
            PlatformInvoker.Bind(out _registerNotification, "GrdRegisterDongleNotification", dll);
            PlatformInvoker.Bind(out _unregisterNotification, "GrdUnRegisterDongleNotification", dll);
        }

        public static GrdE GrdStartup(GrdFMR remoteMode) => _startup(remoteMode);
        public static GrdE GrdCleanup() => _cleanup();
        public static GrdE GrdInitializeNotificationApi() => _initializeNotificationApi();
        public static GrdE GrdUninitializeNotificationApi() => _uninitializeNotificationApi();

        /// <summary>Returns zero when no handle could be created.</summary>
        public static nint GrdCreateHandle(GrdCHM mode) => _createHandle(mode);
        public static GrdE GrdCloseHandle(nint handle) => _closeHandle(handle);
        /// <summary>
        /// The export reports validity as an int, and any nonzero value counts as valid.
        /// </summary>
        public static bool GrdIsValidHandle(nint handle) => _isValidHandle(handle) != 0;

        public static GrdE GrdSetAccessCodes(nint handle, uint publicCode, uint privateReadCode) =>
            _setAccessCodes(handle, publicCode, privateReadCode);

        /// <summary>
        /// The program number and version are taken as byte, and the serial number and bit mask as
        /// ushort, then widened to the uint the export expects. Callers therefore cannot pass
        /// values wider than those types.
        /// </summary>
        public static GrdE GrdSetFindMode(nint handle, GrdFMR remoteMode, GrdFM flags, byte programNumber, uint id,
                                          ushort serialNumber, byte version, ushort bitMask, GrdDT type,
                                          GrdFMM models, GrdFMI interfaces) =>
            _setFindMode(handle, remoteMode, flags, programNumber, id, serialNumber, version, bitMask, type, models, interfaces);

        public static GrdE GrdFind(nint handle, GrdF mode, out uint id, out FindInfo findInfo)
        {
            // A by-ref argument must be initialised, so an all-default struct goes in and the
            // library fills it in.
            findInfo = default;
            return _find(handle, mode, out id, ref findInfo);
        }

        /// <summary>
        /// Overload for callers that need only the id: the FindInfo result is discarded.
        /// </summary>
        public static GrdE GrdFind(nint handle, GrdF mode, out uint id) => GrdFind(handle, mode, out id, out _);

        public static GrdE GrdLogin(nint handle, uint licenseModule, GrdLM mode) => _login(handle, licenseModule, mode);
        public static GrdE GrdLogout(nint handle) => _logout(handle);
        public static GrdE GrdCheck(nint handle) => _check(handle);

        public static GrdE GrdSetWorkMode(nint handle, GrdWM workMode, GrdWMFM modeFlags) =>
            _setWorkMode(handle, workMode, modeFlags);

        /// <summary>Reads one byte of the system area at a SAM address.</summary>
        public static unsafe GrdE GrdRead(nint handle, GrdSAM address, out byte value)
        {
            // The target is a stack local, which cannot move, so taking its address needs no
            // pinning. The length is fixed at one byte.
            byte result = 0;
            var error = _read(handle, (uint)address, 1, (nint)(&result));
            value = result;
            return error;
        }

        /// <summary>Reads length bytes of memory at address into a new buffer.</summary>
        public static unsafe GrdE GrdRead(nint handle, uint address, int length, out byte[] buffer)
        {
            // A negative length makes the array allocation throw OverflowException. A length of
            // zero gives an empty array, and fixed on an empty array yields a null pointer.
            buffer = new byte[length];
            // Pinning keeps the array from being moved by the garbage collector while the native
            // call writes into it.
            fixed(byte* data = buffer)
                return _read(handle, address, (uint)length, (nint)data);
        }

        /// <summary>Reads length bytes of a protected item, from address within it, into a new buffer.</summary>
        public static unsafe GrdE GrdPI_Read(nint handle, uint itemNumber, uint address, uint length, out byte[] buffer,
                                             uint readPassword)
        {
            // The buffer is sized by length, and that same length is passed to the export, so the
            // read cannot be asked for more bytes than the buffer holds.
            buffer = new byte[length];
            fixed(byte* data = buffer)
                return _piRead(handle, itemNumber, address, length, (nint)data, readPassword);
        }

        public static GrdE GrdPI_GetTimeLimit(nint handle, uint itemNumber, out GrdSystemTime time) =>
            _piGetTimeLimit(handle, itemNumber, out time);

        /// <summary>Transforms length bytes of data, from offset, in place by a hardware algorithm.</summary>
        public static unsafe GrdE GrdTransformEx(nint handle, uint algorithm, byte[] data, int offset, int length,
                                                 uint method, byte[] iv, int ivLength)
        {
            // The data pointer is advanced by offset before the call. For example, offset 16 and
            // length 32 transform bytes 16 to 47 of data, in place. Neither value is checked
            // against data's length here. If iv is null or empty, fixed yields a null pointer.
            fixed(byte* pData = data)
            fixed(byte* pIv = iv)
                return _transformEx(handle, algorithm, (uint)length, (nint)(pData + offset), method, (uint)ivLength, (nint)pIv);
        }

        /// <summary>Encrypts or decrypts length bytes of data, from offset, in place by a software algorithm.</summary>
        public static unsafe GrdE GrdCryptEx(nint handle, GrdSC algorithm, byte[] data, int offset, int length,
                                             uint method, byte[] iv, int ivLength, byte[] key, byte[] context)
        {
            // All four arrays are pinned together, and the data pointer is advanced by offset as
            // in GrdTransformEx. A null or empty iv, key or context is passed as a null pointer.
            fixed(byte* pData = data)
            fixed(byte* pIv = iv)
            fixed(byte* pKey = key)
            fixed(byte* pContext = context)
                return _cryptEx(handle, algorithm, (uint)length, (nint)(pData + offset), method, (nint)pIv, (nint)pKey, (nint)pContext);
        }

        public static GrdE GrdFormatMessage(GrdE errorCode, GrdLNG language, out string message)
        {
            var buffer = new StringBuilder(MessageBufferLength);
            var result = _formatMessage(errorCode, language, buffer, buffer.Capacity);
            // When the call fails, the message is empty rather than whatever the buffer holds. The
            // library's code is still returned, so the caller can see why.
            message = result == GrdE.OK ? buffer.ToString() : string.Empty;
            return result;
        }

        /// <summary>
        /// The callback goes to native code as a function pointer that the managed side does not
        /// hold on to.
        /// </summary>
        public static GrdE GrdRegisterDongleNotification(nint handle, GrdDongleNotifyCallBackDelegate callback) =>
            _registerNotification(handle, callback);

        /// <summary>
        /// Takes only the handle, so it removes whatever callback was registered on that handle.
        /// </summary>
        public static GrdE GrdUnRegisterDongleNotification(nint handle) => _unregisterNotification(handle);
    }
}
