/*
 * Binds Guardant SP dongle functions exported by the native grdspactivate.dll and exposes them as
 * static methods. The static constructor loads the library from an x64 or x86 folder beside the
 * assembly, chosen by process bitness. It then resolves each export into a readonly delegate
 * field. Every public method forwards its arguments to its delegate and returns the native GrdSpE
 * code unchanged, so callers must check that code themselves. If loading or binding throws, the
 * first access to any member gets a TypeInitializationException, and so does every later access.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Guardant
{
    internal static class GrdSpApi {
        #region Region LoadLibrary
        /// <summary>
        /// Handle to the loaded native library; set once in the static constructor and read by
        /// GetMethod to resolve each export.
        /// </summary>
        private static readonly Native.Library _library;

        private static Native.Library LoadLibrary()
        {
            // Assembly.Location is parsed as a Uri and its LocalPath taken, giving a file-system
            // path whose directory anchors the native DLL lookup.
            var assemblyFile = new Uri(typeof(GrdSpApi).Assembly.Location).LocalPath;
            // For an assembly in <dir> running as a 64-bit process this gives
            // <dir>\x64\grdspactivate.dll, and a 32-bit process uses <dir>\x86. If
            // GetDirectoryName returns null, the path falls back to the relative x64 or x86
            // folder.
            var path = Path.Combine(Path.GetDirectoryName(assemblyFile) ?? string.Empty, Environment.Is64BitProcess ? "x64" : "x86", "grdspactivate.dll");
            return Native.Library.Load(path);
        }

        /// <summary>
        /// Takes the delegate as an out parameter so T is inferred from the target field's type;
        /// functionName must match the DLL's export name exactly.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void GetMethod<T>(out T method, string functionName) where T : Delegate
        {
            method = _library.GetMethod<T>(functionName);
        }

        /// <summary>
        /// _library must be assigned first because every GetMethod call reads it; each export is
        /// then resolved once for the life of the process.
        /// </summary>
        static GrdSpApi()
        {
            _library = LoadLibrary();
            // Export names differ from the delegate names: some carry an A suffix and some do not,
            // so each string must be kept exactly as the DLL exports it.
            GetMethod(out _activateGuardantSpDongle, "ActivateGuardantSPDongleA");
            GetMethod(out _getSpDongleFirstActivationDate, "GetSPDongleFirstActivationDateA");
            GetMethod(out _checkSPDongleSerialNumber, "CheckSPDongleSerialNumber");
            GetMethod(out _getSPDongleIdFromSerialNumber, "GetSPDongleIdFromSerialNumber");
            GetMethod(out _deleteSPDongle, "DeleteSPDongle");
            GetMethod(out _backupSPDongle, "BackupSPDongleA");
            GetMethod(out _prepareSPLicenseToSend, "PrepareSPLicenseToSendA");
        }
        #endregion

        #region Signatures
        /// <summary>
        /// Delegate types describing the native export signatures. Winapi selects the platform's
        /// default calling convention, and CharSet.Ansi marshals each string as a single-byte
        /// null-terminated string. SuppressUnmanagedCodeSecurity skips the security stack walk on
        /// each call.
        /// </summary>
        private static class Signatures {
            private const CallingConvention DefaultCallingConvention = CallingConvention.Winapi;

            [UnmanagedFunctionPointer(DefaultCallingConvention, CharSet = CharSet.Ansi, SetLastError = false)]
            [SuppressUnmanagedCodeSecurity]
            public delegate GrdSpE ActivateGuardantSPDongle(string szGrdSPLicenseFileName, string szURL, string szSerialNumber, string szProxyName, string szProxyPassword);
            /// <summary>
            /// No CharSet here because this export takes no strings; the out ulong receives a
            /// 64-bit value written by the native code.
            /// </summary>
            [UnmanagedFunctionPointer(DefaultCallingConvention, SetLastError = false)]
            [SuppressUnmanagedCodeSecurity]
            public delegate GrdSpE GetSPDongleFirstActivationDate(uint dongleID, out ulong fisrtActivationTime);
            [UnmanagedFunctionPointer(DefaultCallingConvention, CharSet = CharSet.Ansi, SetLastError = false)]
            [SuppressUnmanagedCodeSecurity]
            public delegate GrdSpE CheckSPDongleSerialNumber(string szSerialNumber);
            [UnmanagedFunctionPointer(DefaultCallingConvention, CharSet = CharSet.Ansi, SetLastError = false)]
            [SuppressUnmanagedCodeSecurity]
            public delegate GrdSpE GetSPDongleIdFromSerialNumber(string szSerialNumber, out uint dongleID);
            [UnmanagedFunctionPointer(DefaultCallingConvention, CharSet = CharSet.Ansi, SetLastError = false)]
            [SuppressUnmanagedCodeSecurity]
            public delegate GrdSpE DeleteSPDongle(string szSerialNumber);
            [UnmanagedFunctionPointer(DefaultCallingConvention, CharSet = CharSet.Ansi, SetLastError = false)]
            [SuppressUnmanagedCodeSecurity]
            public delegate GrdSpE BackupSPDongle(uint dongleId, string szBackupFileName);
            [UnmanagedFunctionPointer(DefaultCallingConvention, CharSet = CharSet.Ansi, SetLastError = false)]
            [SuppressUnmanagedCodeSecurity]
            public delegate GrdSpE PrepareSPLicenseToSend(string szGrdSPLicenseFileName, string szSerialNumber, string szOutFileName);
        }
        #endregion

        /// <summary>
        /// Delegate bound in the static constructor; readonly, so it cannot be rebound afterwards.
        /// </summary>
        private static readonly Signatures.ActivateGuardantSPDongle _activateGuardantSpDongle;
        /// <summary>
        /// Активация лицензии для ключа защиты с использованием API
        /// </summary>
        /// <param name="szGrdSpLicenseFileName">Имя файла лицензии GLC</param>
        /// <param name="szUrl">URL активационного сервера</param>
        /// <param name="szSerialNumber">Серийный номер ключа защиты</param>
        /// <param name="szProxyName">Имя прокси-сервера</param>
        /// <param name="szProxyPassword">Пароль к прокси-серверу</param>
        /// <returns>ERR_SUCCESS - Успех, другие - см. GrdSpE</returns>
        public static GrdSpE ActivateGuardantSpDongle(string szGrdSpLicenseFileName, string szUrl, string szSerialNumber, string szProxyName = null, string szProxyPassword = null) =>
            ActivateGuardantSpDongleInvoker(szGrdSpLicenseFileName, szUrl, szSerialNumber, szProxyName, szProxyPassword);
        /// <summary>
        /// Returns the bound delegate; the public method above invokes it, passing null for an
        /// omitted proxy name or password.
        /// </summary>
        private static Signatures.ActivateGuardantSPDongle ActivateGuardantSpDongleInvoker => _activateGuardantSpDongle;

        /// <summary>
        /// The out ulong is passed back exactly as the native call wrote it; no conversion to
        /// DateTime happens here.
        /// </summary>
        private static readonly Signatures.GetSPDongleFirstActivationDate _getSpDongleFirstActivationDate;
        /// <summary>
        /// Получить дату первой активации ключа.
        /// </summary>
        /// <param name="dongleId">Идентификатор ключа защиты.</param>
        /// <param name="firstActivationTime">Дата первой активации ключа.</param>
        /// <returns>ERR_SUCCESS - Успех, другие - см. GrdSpE</returns>
        public static GrdSpE GetSpDongleFirstActivationDate(uint dongleId, out ulong firstActivationTime) =>
            GetSpDongleFirstActivationDateInvoker(dongleId, out firstActivationTime);
        private static Signatures.GetSPDongleFirstActivationDate GetSpDongleFirstActivationDateInvoker => _getSpDongleFirstActivationDate;

        private static readonly Signatures.CheckSPDongleSerialNumber _checkSPDongleSerialNumber;
        /// <summary>
        /// Проверить корректность серийного номера
        /// </summary>
        public static GrdSpE CheckSPDongleSerialNumber(string serialNumber) =>
            CheckSPDongleSerialNumberInvoker(serialNumber);
        private static Signatures.CheckSPDongleSerialNumber CheckSPDongleSerialNumberInvoker => _checkSPDongleSerialNumber;

        /// <summary>
        /// This method does not inspect the returned code, so check it before using dongleId.
        /// </summary>
        private static readonly Signatures.GetSPDongleIdFromSerialNumber _getSPDongleIdFromSerialNumber;
        /// <summary>
        /// Получить идентификатор ключа по серийному номеру.
        /// </summary>
        /// <param name="serialNumber">Серийный номер ключа защиты.</param>
        /// <param name="dongleId">Идентификатор ключа защиты.</param>
        /// <returns>ERR_SUCCESS - Успех, другие - см. GrdSpE</returns>
        public static GrdSpE GetSPDongleIdFromSerialNumber(string serialNumber, out uint dongleId) =>
            GetSPDongleIdFromSerialNumberInvoker(serialNumber, out dongleId);
        private static Signatures.GetSPDongleIdFromSerialNumber GetSPDongleIdFromSerialNumberInvoker => _getSPDongleIdFromSerialNumber;

        private static readonly Signatures.DeleteSPDongle _deleteSPDongle;
        /// <summary>
        /// Удалить ключ защиты
        /// </summary>
        public static GrdSpE DeleteSPDongle(string serialNumber) =>
            DeleteSPDongleInvoker(serialNumber);
        private static Signatures.DeleteSPDongle DeleteSPDongleInvoker => _deleteSPDongle;

        private static readonly Signatures.BackupSPDongle _backupSPDongle;
        /// <summary>
        /// Сделать резервную копию ключа
        /// </summary>
        /// <param name="dongleId">Идентификатор ключа защиты</param>
        /// <param name="backupFilename">Имя файла</param>
        public static GrdSpE BackupSPDongle(uint dongleId, string backupFilename) =>
            BackupSPDongleInvoker(dongleId, backupFilename);
        private static Signatures.BackupSPDongle BackupSPDongleInvoker => _backupSPDongle;

        private static readonly Signatures.PrepareSPLicenseToSend _prepareSPLicenseToSend;
        /// <summary>
        /// Passes the license file name, serial number and output file name straight to the native
        /// export and returns its code without inspection.
        /// </summary>
        public static GrdSpE PrepareSPLicenseToSend(string licenseFilename, string serialNumber, string outFilename) =>
            PrepareSPLicenseToSendInvoker(licenseFilename, serialNumber, outFilename);
        private static Signatures.PrepareSPLicenseToSend PrepareSPLicenseToSendInvoker => _prepareSPLicenseToSend;
    }
}
