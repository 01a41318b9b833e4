/*
 * Wraps one GrdApi dongle handle. The constructor joins a shared GuardantContext, creates a
 * multithreaded handle with the access codes, applies an optional search filter and stores the
 * first matching dongle as ActiveDongle. Login on that dongle is needed before memory reads,
 * protected-item reads and hardware or software AES-256 transforms. Login also reads firmware
 * version and owner and, on Windows, registers for arrival and removal messages that surface as
 * DongleConnected and DongleDisconnected. FindFirstDongle and FindNextDongle switch dongles while
 * logged out. Dispose logs out, closes the handle, releases the context and frees the held
 * callback delegate.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Guardant;

namespace Dalledor.AppUtility {
    // ReSharper disable AccessToModifiedClosure
    // ReSharper disable InconsistentNaming
    public sealed class GuardantProtection : CriticalFinalizerObject, IDisposable {
        /// <summary>
        /// Bytes per AES block; also the length of the all-zero vector used when callers pass none,
        /// and of the firmware version record.
        /// </summary>
        public const int Aes256BlockSize = 16;
        public const int Aes256KeySize = 32;
        /// <summary>
        /// Size of the scratch context buffer given to GrdCryptEx; a fresh one is allocated for
        /// every call or block.
        /// </summary>
        public const int AesContextSize = 16 * 1024;

        /// <remarks> Along with ALL flag. </remarks>
        private const GrdFMR DefaultScope = GrdFMR.Local;

        /// <summary>
        /// Protected item indices read after Login when the dongle reports two or more algorithms.
        /// </summary>
        private const int FirmwareVersionProtectedItemIndex = 1;
        private const int OwnerProtectedItemIndex = 2;
        /// <summary>
        /// Method codes passed to GrdTransformEx for the hardware transforms.
        /// </summary>
        private const uint HardwareEncryptMethod = 3u;
        private const uint HardwareDecryptMethod = 131u;
        /// <summary>
        /// Method codes passed to GrdCryptEx for the software AES transforms.
        /// </summary>
        private const uint SoftwareEncryptMethod = 1795u;
        private const uint SoftwareDecryptMethod = 1923u;
        /// <summary>
        /// Swapped to null on dispose; a non-null value means handle and context cleanup has not
        /// run yet.
        /// </summary>
        private GuardantContext _context;
        private readonly nint _handle;
        private readonly GrdFMR _scope;
        private readonly uint _publicCode;
        private readonly uint _privateReadCode;
        /// <summary>
        /// Handed to native code on Windows; the field and _callbackHandle keep the delegate from
        /// being collected while the driver may still call it.
        /// </summary>
        private readonly GrdDongleNotifyCallBackDelegate _callback;
        private GCHandle _callbackHandle;

        /// <remarks>
        ///     Для аппаратных ключей с защитой прошивки требуются коды доступа (публичный и приватный),
        ///     закодированные в LDF (конфигурации защиты продукта).
        ///     Запись и чтение невстроенной памяти ключа требует авторизации.
        ///     Для авторизации используются методы Login и Logout.
        /// </remarks>
        public GuardantProtection(DongleSearchFilter filter) :
            this(0u, 0u, filter) { }

        /// <remarks>
        ///     Для аппаратных ключей с защитой прошивки требуются коды доступа (публичный и приватный),
        ///     закодированные в LDF (конфигурации защиты продукта).
        ///     Запись и чтение невстроенной памяти ключа требует авторизации.
        ///     Для авторизации используются методы Login и Logout.
        /// </remarks>
        /// <param name="publicCode"> Публичный код. </param>
        /// <param name="privateReadCode"> Приватный код. </param>
        /// <param name="filter"> Параметры поиска. </param>
        public GuardantProtection(uint publicCode, uint privateReadCode, DongleSearchFilter filter) {
            _publicCode = publicCode;
            _privateReadCode = privateReadCode;
            if(Environment.OSVersion.Platform == PlatformID.Win32NT) {
                _callback = GrdCallbackProc;
                _callbackHandle = GCHandle.Alloc(_callback);
            }
            try {
                _context = new GuardantContext();
                _handle = GrdApi.GrdCreateHandle(GrdCHM.MultiThread);
                GrdApi.GrdSetAccessCodes(_handle, _publicCode, _privateReadCode).ThrowIfFailed();
                // A filter scope narrows the context scope: a Local|Remote filter with a Local
                // context gives Local. A missing filter or a None scope uses the context scope
                // unchanged.
                var scope = filter is not null && filter.Scope != GuardantSearchScope.None
                                ? filter.Scope & _context.Scope
                                : _context.Scope;
                _scope = scope.ToGrdFMR();
                // Without a filter no find mode is set on the handle.
                if(filter is not null)
                    GrdApi.GrdSetFindMode(_handle, _scope,
                                          ( GrdFM )filter.Flags, filter.ProgramNumber, filter.Id,
                                          filter.SerialNumber, filter.ProgramVersion,
                                          filter.BitMask, GrdDT.DOS, filter.Models, GrdFMI.ALL).ThrowIfFailed();
                // A failed search is not an error here. ActiveDongle stays null, and Login and
                // Check refuse to run until FindFirstDongle or FindNextDongle sets it.
                if(GrdApi.GrdFind(_handle, GrdF.First, out _, out var findInfo) == GrdE.OK)
                    ActiveDongle = findInfo.ToDongleInformation();
            } catch {
                // Construction failed, so the finalizer must not run Dispose on a half-built
                // object; the context and the callback handle are released here instead.
                GC.SuppressFinalize(this);
                _context?.Dispose();
                _context = null;
                if(_callbackHandle.IsAllocated)
                    _callbackHandle.Free();
                throw;
            }
        }

        /// <summary>
        /// True from a successful Login until Logout or Dispose; the read and crypto methods
        /// require it.
        /// </summary>
        public bool IsLoggedIn { get; private set; }
        /// <summary>
        /// The module given to Login; CreateHandleFor logs its new handle into the same module.
        /// </summary>
        public uint LicenseModule { get; private set; }
        public DongleInformation ActiveDongle { get; private set; }
        public DongleInformationEx DongleInformation { get; private set; }

        private void Dispose(bool disposing) {
            // The exchange lets only one caller, Dispose or the finalizer, close the handle and
            // release the context.
            var context = Interlocked.Exchange(ref _context, null);
            if(context is not null) {
                // Logout runs only on the Dispose path, not from the finalizer.
                if(disposing && IsLoggedIn) {
                    GrdApi.GrdLogout(_handle);
                    IsLoggedIn = false;
                }
                try {
                    if(GrdApi.GrdIsValidHandle(_handle))
                        GrdApi.GrdCloseHandle(_handle);
                } catch {
                    // ignored
                }
                try {
                    context.Dispose();
                } catch {
                    // ignored
                }
            }
            // Runs outside the context check, so the delegate is freed even when the context was
            // already released.
            if(_callbackHandle.IsAllocated)
                _callbackHandle.Free();
        }

        public bool IsDisposed { get; private set; }

        public void Dispose() {
            if(IsDisposed) return;
            GC.SuppressFinalize(this);
            IsDisposed = true;
            Dispose(true);
        }

        ~GuardantProtection() => Dispose(false);

        /// <remarks>
        ///     Reads hardware algorithms count.
        /// </remarks>
        private byte GetAlgorithmsCount() {
            // The count is read in SAM work mode. The finally block restores UAM mode, which
            // ReadMemory uses, even if the read throws.
            GrdApi.GrdSetWorkMode(_handle, GrdWM.SAM, GrdWMFM.DriverAuto).ThrowIfFailed();
            try {
                GrdApi.GrdRead(_handle, GrdSAM.byNumFunc, out var algorithmsCount).ThrowIfFailed();
                return algorithmsCount;
            } finally {
                GrdApi.GrdSetWorkMode(_handle, GrdWM.UAM, GrdWMFM.DriverAuto).ThrowIfFailed();
            }
        }

        /// <summary>
        /// Требуется авторизация только когда LDF предусматривает
        /// защиту прошивки аппаратного ключа кодами доступа.
        /// </summary>
        public void Login(uint licenseModule = uint.MaxValue) {
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsFalse(ActiveDongle is null, "Dongle not found.");
            Verify.State.IsFalse(IsLoggedIn, "Already logged in.");
            // The default module uint.MaxValue is passed straight to GrdLogin.
            GrdApi.GrdLogin(_handle, licenseModule, GrdLM.PerProcess).ThrowIfFailed();
            LicenseModule = licenseModule;
            IsLoggedIn = true;
            // IsLoggedIn is set before these reads because ReadProtectedString, used by ReadOwner,
            // requires it.
            var algorithmsCount = GetAlgorithmsCount();
            DongleInformation = algorithmsCount switch {
                0 => new(new(0, 0, 0, 0), "<ключ не прошит>"),
                1 => new(new(1, 0, 0, 0), LegacyReadOwner()),
                _ => new(ReadFirmwareVersion(), ReadOwner())
            };
            // Registration comes last, after the device information has been read.
            RegisterDongleNotifications();
        }

        /// <summary>
        /// Освобождение ресурсов.
        /// </summary>
        public void Logout() {
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "Not logged in.");
            // Notifications are removed before GrdLogout, the reverse of the order in Login.
            UnregisterDongleNotifications();
            GrdApi.GrdLogout(_handle).ThrowIfFailed();
            DongleInformation = null;
            IsLoggedIn = false;
        }

        /// <summary>
        /// Проверка активности ключа.
        /// </summary>
        /// <returns>true - ключ подключен, false - не подключен.</returns>
        public bool Check() {
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsFalse(ActiveDongle is null, "Dongle not found.");
            // Being logged out counts as not connected rather than as an error.
            if(!IsLoggedIn) return false;
            var result = GrdApi.GrdCheck(_handle);
            // Only DongleNotFound maps to false; any other failure code becomes a
            // GuardantException carrying that code.
            return result switch {
                GrdE.OK => true,
                GrdE.DongleNotFound => false,
                _ => throw new GuardantException((uint)result)
            };
        }

        /// <summary>
        /// Поиск первого ключа после неудачного подключения.
        /// </summary>
        public bool FindFirstDongle() {
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsFalse(IsLoggedIn, "Must not be logged in.");
            // Always restarts the search at the first match, whatever ActiveDongle currently is.
            var result = GrdApi.GrdFind(_handle, GrdF.First, out _, out var findInfo);
            ActiveDongle = result == GrdE.OK ? findInfo.ToDongleInformation() : null;
            // AllDonglesFound means the search ran out of dongles; it returns false with
            // ActiveDongle null instead of throwing.
            if(result != GrdE.AllDonglesFound)
                result.ThrowIfFailed();
            return result == GrdE.OK;
        }

        /// <summary>
        ///     Вызывается после неудачного подключения.
        /// </summary>
        /// <returns>True, если работа с ключом может быть продолжена.</returns>
        public bool FindNextDongle() {
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsFalse(IsLoggedIn, "Must not be logged in.");
            // With no active dongle the search starts over, so a call after the list ran out
            // begins again at the first match.
            var point = ActiveDongle is null ? GrdF.First : GrdF.Next;
            var result = GrdApi.GrdFind(_handle, point, out _, out var findInfo);
            ActiveDongle = result == GrdE.OK ? findInfo.ToDongleInformation() : null;
            if(result != GrdE.AllDonglesFound)
                result.ThrowIfFailed();
            return result == GrdE.OK;
        }

        /// <param name="address">Offset.</param>
        /// <param name="length">Size in bytes.</param>
        public byte[] ReadMemory(uint address, int length) {
            Verify.Argument.IsNotNegative(address);
            Verify.Argument.IsNotNegative(length);
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "Not logged in.");
            GrdApi.GrdSetWorkMode(_handle, GrdWM.UAM, GrdWMFM.DriverAuto);
            var buffer = new byte[length];
            // The out argument replaces buffer with the array the API returns; the preallocated
            // array only supplies the length.
            GrdApi.GrdRead(_handle, address, buffer.Length, out buffer).ThrowIfFailed();
            return buffer;
        }

        /// <summary>
        /// Чтение строки из защищенной области прошивки аппаратного ключа.
        /// </summary>
        public string ReadProtectedString(int protectedItemIndex, Encoding encoding,
                                          uint password = 0u) {
            Verify.Argument.IsNotNull(encoding);
            Verify.Argument.IsNotNegative(protectedItemIndex);
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "Not logged in.");
            // The item starts with a 2-byte length prefix, and this first read takes only that; a
            // prefix of 12 means 12 string bytes follow at offset 2.
            GrdApi.GrdPI_Read(_handle, ( uint )protectedItemIndex, 0u, sizeof(ushort),
                              out var buffer, password).ThrowIfFailed();
            // BitConverter reads the prefix in the machine's byte order.
            var byteCount = BitConverter.ToUInt16(buffer, 0);
            if(byteCount == 0) return string.Empty;
            // The second read starts just past the prefix and covers exactly byteCount bytes.
            GrdApi.GrdPI_Read(_handle, ( uint )protectedItemIndex, sizeof(ushort),
                              byteCount,
                              out buffer, 0u).ThrowIfFailed();
            return encoding.GetString(buffer);
        }

        /// <summary>
        /// Получение лимита по времени для ключей с временными ограничениями.
        /// </summary>
        /// <param name="protectedItemIndex">Защищенный блок для хранения данных о временных ограничения.</param>
        /// <remarks>Версия ключа должна быть не ниже 5.41.</remarks>
        /// <returns>TimeSpan.MaxValue, если для ключа не установлено ограничений по времени.</returns>
        public TimeSpan GetTimeLimit(int protectedItemIndex = 0) {
            GrdSystemTime systemTime;
            var result = GrdApi.GrdPI_GetTimeLimit(_handle, ( uint )protectedItemIndex, out systemTime);
            // NoService is taken to mean the dongle has no time limit and maps to
            // TimeSpan.MaxValue.
            if(result == GrdE.NoService)
                return TimeSpan.MaxValue;
            result.ThrowIfFailed();
            return systemTime.ToTimeSpan();
        }

        public void Encrypt(byte[] data, byte[] initializationVector = null) {
            Verify.Argument.IsNotNull(data);
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "You must login first.");
            // A null vector becomes 16 zero bytes.
            initializationVector ??= new byte[Aes256BlockSize];
            // data is transformed in place from index 0 over its whole length.
            CryptCore(HardwareEncryptMethod, data, data.Length, initializationVector);
        }

        public void Encrypt(byte[] data, int dataLength, byte[] initializationVector = null) {
            Verify.Argument.IsNotNull(data);
            Verify.Argument.IsInRange(0, dataLength, data.Length);
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "You must login first.");
            initializationVector ??= new byte[Aes256BlockSize];
            // Only the first dataLength bytes are transformed; the rest of the array is left as it
            // is.
            CryptCore(HardwareEncryptMethod, data, dataLength, initializationVector);
        }

        public void Decrypt(byte[] data, byte[] initializationVector = null) {
            Verify.Argument.IsNotNull(data);
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "You must login first.");
            initializationVector ??= new byte[Aes256BlockSize];
            CryptCore(HardwareDecryptMethod, data, data.Length, initializationVector);
        }

        public void Decrypt(byte[] data, int dataLength, byte[] initializationVector = null) {
            Verify.Argument.IsNotNull(data);
            Verify.Argument.IsInRange(0, dataLength, data.Length);
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "You must login first.");
            initializationVector ??= new byte[Aes256BlockSize];
            CryptCore(HardwareDecryptMethod, data, dataLength, initializationVector);
        }

        public void EncryptSoft(byte[] data, byte[] keyBuf, byte[] initializationVector = null) {
            Verify.Argument.IsNotNull(data);
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "You must login first.");
            initializationVector ??= new byte[Aes256BlockSize];
            // Each call gets its own fresh context buffer, so calls share no context.
            var context = new byte[AesContextSize];
            CryptCoreSoft(SoftwareEncryptMethod,
                          data, data.Length, initializationVector, keyBuf, context);
        }

        public void EncryptSoft(byte[] data, int dataLength, byte[] keyBuf,
            byte[] initializationVector = null) {
            Verify.Argument.IsNotNull(data);
            Verify.Argument.IsInRange(0, dataLength, data.Length);
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "You must login first.");
            initializationVector ??= new byte[Aes256BlockSize];
            var context = new byte[AesContextSize];
            CryptCoreSoft(SoftwareEncryptMethod,
                          data, dataLength, initializationVector, keyBuf, context);
        }

        public void EncryptSoftBlockMode(byte[] data, int offset, int dataLength, int blockSize,
                                         byte[] keyBuf, byte[] initializationVector = null) {
            Verify.Argument.IsNotNull(data);
            Verify.Argument.IsInRange(0, dataLength, data.Length);
            // The upper bound keeps offset..offset+dataLength inside data. For 100 bytes and
            // dataLength 60 the bound passed is 40.
            Verify.Argument.IsInRange(0, offset, data.Length - dataLength);
            Verify.Argument.IsPositive(blockSize);
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "You must login first.");
            initializationVector ??= new byte[Aes256BlockSize];
            // Each block is encrypted on its own, starting from the same vector.
            CryptDecryptSoftBlockMode(SoftwareEncryptMethod, data,
                                      dataLength, offset, blockSize, keyBuf, initializationVector);
        }

        public void DecryptSoftBlockMode(byte[] data, int offset, int dataLength, int blockSize,
                                         byte[] keyBuf, byte[] initializationVector = null) {
            Verify.Argument.IsNotNull(data);
            Verify.Argument.IsInRange(0, dataLength, data.Length);
            Verify.Argument.IsInRange(0, offset, data.Length - dataLength);
            Verify.Argument.IsPositive(blockSize);
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "You must login first.");
            initializationVector ??= new byte[Aes256BlockSize];
            CryptDecryptSoftBlockMode(SoftwareDecryptMethod, data,
                                      dataLength, offset, blockSize, keyBuf, initializationVector);
        }


        /// <summary>
        /// Builds a second handle bound to one dongle ID with the same access codes, scope and
        /// license module. On any failure the new handle is closed and the exception rethrown; on
        /// success the caller owns the handle.
        /// </summary>
        private nint CreateHandleFor(GrdCHM mode, uint dongleId) {
            Verify.State.IsTrue(IsLoggedIn, "Must be logged in.");
            var handle = GrdApi.GrdCreateHandle(mode);
            if(handle == IntPtr.Zero)
                throw new GuardantException(0x30, "Failed to create Guardant handle.");
            try {
                GrdApi.GrdSetAccessCodes(handle, _publicCode, _privateReadCode).ThrowIfFailed();
                GrdApi.GrdSetFindMode(handle, _scope, GrdFM.ID, 0, dongleId,
                                      0, 0, 0, GrdDT.DOS, GrdFMM.ALL, GrdFMI.ALL).ThrowIfFailed();
                GrdApi.GrdFind(handle, GrdF.First, out _).ThrowIfFailed();
                GrdApi.GrdLogin(handle, LicenseModule, GrdLM.PerProcess).ThrowIfFailed();
            } catch {
                GrdApi.GrdCloseHandle(handle);
                throw;
            }
            return handle;
        }

        private void CryptDecryptSoftBlockMode(uint methods, byte[] data, int dataLength, int offset,
                                               int blockSize, byte[] keyBuf, byte[] initializationVector) {
            // Ceiling division: 100 bytes with blockSize 32 give 3 + 1 = 4 blocks of 32, 32, 32
            // and 4 bytes.
            var blockCount = dataLength / blockSize + (dataLength % blockSize == 0 ? 0 : 1);
            // A dataLength of 0 gives no blocks and no native call.
            if(blockCount == 0) return;
            // A single block runs on the calling thread without Parallel.For.
            if(blockCount == 1) {
                var iv = ( byte[] )initializationVector.Clone();
                var context = new byte[AesContextSize];
                GrdApi.GrdCryptEx(_handle, GrdSC.AES256, data, offset, dataLength,
                                  methods, iv, iv.Length, keyBuf, context).ThrowIfFailed();
                return;
            }
            // Blocks run in parallel over disjoint ranges of data. Each block gets its own copy of
            // the vector and its own context, so every block starts from the original vector and
            // does not depend on the block before it.
            Parallel.For(0, blockCount, i => {
                var localOffset = i * blockSize;
                // The length remaining from this block on is clipped to blockSize; in the example
                // above, block 3 gets 100 - 96 = 4 bytes.
                var localDataLength = dataLength - localOffset;
                localOffset += offset;
                if(localDataLength > blockSize) localDataLength = blockSize;
                var iv = ( byte[] )initializationVector.Clone();
                var context = new byte[AesContextSize];
                GrdApi.GrdCryptEx(_handle, GrdSC.AES256, data, localOffset, localDataLength,
                                  methods, iv, iv.Length, keyBuf, context).ThrowIfFailed();
            });
        }

        public void DecryptSoft(byte[] data, byte[] keyBuf, byte[] initializationVector = null) {
            Verify.Argument.IsNotNull(data);
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "You must login first.");
            initializationVector ??= new byte[Aes256BlockSize];
            var context = new byte[AesContextSize];
            CryptCoreSoft(SoftwareDecryptMethod,
                          data, data.Length, initializationVector, keyBuf,
                          context);
        }

        public void DecryptSoft(byte[] data, int dataLength, byte[] keyBuf,
                                byte[] initializationVector = null) {
            Verify.Argument.IsNotNull(data);
            Verify.Argument.IsInRange(0, dataLength, data.Length);
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsLoggedIn, "You must login first.");
            initializationVector ??= new byte[Aes256BlockSize];
            var context = new byte[AesContextSize];
            CryptCoreSoft(SoftwareDecryptMethod,
                          data, dataLength, initializationVector, keyBuf,
                          context);
        }

        private void CryptCore(uint method, byte[] data, int dataLength, byte[] initializationVector) {
            // The native call works on a copy, so the caller's vector stays unchanged and can be
            // reused.
            var iv = ( byte[] )initializationVector.Clone();
            GrdApi.GrdTransformEx(_handle, 0, data, 0, dataLength, method, iv, iv.Length).ThrowIfFailed();
        }

        private void CryptCoreSoft(uint method, byte[] data, int dataLength,
                                   byte[] initializationVector, byte[] keyBuf, byte[] context) {
            var iv = ( byte[] )initializationVector.Clone();
            GrdApi.GrdCryptEx(_handle, GrdSC.AES256, data, 0, dataLength,
                              method, iv, iv.Length, keyBuf, context).ThrowIfFailed();
        }

        /// <summary>
        /// Raised from GrdCallbackProc, which is registered only on Windows and only from Login
        /// until Logout.
        /// </summary>
        public event EventHandler DongleConnected;
        public event EventHandler DongleDisconnected;

        private void OnDongleConnected() => DongleConnected?.Invoke(this, EventArgs.Empty);
        private void OnDongleDisconnected() => DongleDisconnected?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Maps native arrival and removal messages to the two events, ignores other messages and
        /// returns 0 in every case.
        /// </summary>
        private int GrdCallbackProc(nint address, GrdNotifyMessage message) {
            switch (message) {
            case GrdNotifyMessage.DongleArrived: OnDongleConnected(); break;
            case GrdNotifyMessage.DongleRemoved: OnDongleDisconnected(); break;
            }
            return 0;
        }

        private void RegisterDongleNotifications() {
            if(Environment.OSVersion.Platform != PlatformID.Win32NT) return;
            GrdApi.GrdRegisterDongleNotification(_handle, _callback).ThrowIfFailed();
        }

        private void UnregisterDongleNotifications() {
            if(Environment.OSVersion.Platform != PlatformID.Win32NT) return;
            GrdApi.GrdUnRegisterDongleNotification(_handle).ThrowIfFailed();
        }

        private Version ReadFirmwareVersion() {
            // Reads 16 bytes from item 1 as four consecutive Int32 values: major, minor, build and
            // revision.
            GrdApi.GrdPI_Read(_handle, FirmwareVersionProtectedItemIndex,
                              0, Aes256BlockSize, out var bytes, 0u).ThrowIfFailed();
            return new(BitConverter.ToInt32(bytes, 0),
                       BitConverter.ToInt32(bytes, 4),
                       BitConverter.ToInt32(bytes, 8),
                       BitConverter.ToInt32(bytes, 12));
        }

        /// <summary>
        /// The owner is stored as UTF-8 text in protected item 2 and read with password 0.
        /// </summary>
        private string ReadOwner() =>
            ReadProtectedString(OwnerProtectedItemIndex, Encoding.UTF8, 0);

        /// <summary>
        /// Reads 64 raw bytes at address 136 as ASCII with NUL characters removed. A zero first
        /// byte, a non-OK result or an exception all yield the placeholder.
        /// </summary>
        private string LegacyReadOwner() {
            // Считывание владельца для ключей, не защищенных LDF.
            // В первом байте 136 находится длина и что-то ещё.
            var ownerName = "<нет>";
            try {
                if(GrdApi.GrdRead(_handle, 136, 64, out var readBuffer) == GrdE.OK) {
                    if(readBuffer[0] == 0) return ownerName;
                    ownerName = Encoding.ASCII.GetString(readBuffer).Replace("\0", "");
                }
            } catch {
                // ignored
            }
            return ownerName;
        }
    }
}
