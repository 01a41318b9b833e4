/*
 * Wraps native resources for managed code: a module handle that loads, looks up symbols in and
 * unloads a shared library, and a printer handle for sending raw bytes to a print queue.
 * NativeLibrary.Load picks the loader by Environment.OSVersion.Platform and wraps the result in
 * ModuleHandle, which NativeLibrary owns until Dispose. GetMethod turns symbol addresses into
 * delegates. NativePrinter.Open opens the printer through SafePrinterHandle, and PrintRaw runs a
 * start, write, end document sequence on that handle. RGBQUAD and FLASHWINFO are layout structs
 * for interop.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Dalledor;
using static System.Runtime.InteropServices.Marshal;

namespace Native
{
    /// <summary>
    /// Pack 1 keeps the four bytes adjacent, so the struct is exactly four bytes with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RGBQUAD
    {
        public readonly Byte rgbBlue, rgbGreen, rgbRed, rgbReserved;

        /// <summary>
        /// Reads the channels in stored order: blue, green, red, then reserved.
        /// </summary>
        public RGBQUAD(Stream stream)
        {
            rgbBlue = (Byte)stream.ReadByte();
            rgbGreen = (Byte)stream.ReadByte();
            rgbRed = (Byte)stream.ReadByte();
            rgbReserved = (Byte)stream.ReadByte();
        }

        public RGBQUAD(BinaryReader br)
        {
            // BinaryReader reads little-endian, so the lowest byte is blue; 0x00FF8040 gives blue
            // 0x40, green 0x80, red 0xFF, reserved 0.
            var c = br.ReadUInt32();
            rgbBlue = (Byte)c; rgbGreen = (Byte)(c >> 8); rgbRed = (Byte)(c >> 16); rgbReserved = (Byte)(c >> 24);
        }
    }

    internal struct FLASHWINFO
    {
        public UInt32 cbSize;
        public IntPtr hwnd;
        public FLASHW dwFlags;
        public UInt32 uCount, dwTimeout;

        public FLASHWINFO(IntPtr hwnd, FLASHW flags, UInt32 count, UInt32 timeout)
        {
            // cbSize is filled from the marshaled size of the struct, so callers never have to
            // compute it.
            cbSize = (UInt32)SizeOf(typeof(FLASHWINFO));
            this.hwnd = hwnd;
            dwFlags = flags;
            uCount = count;
            dwTimeout = timeout;
        }
    }

    internal sealed class ModuleHandle : SafeHandle
    {
        public ModuleHandle() : base(IntPtr.Zero, ownsHandle: true) { }
        public ModuleHandle(IntPtr handle) : this() => SetHandle(handle);
        public bool Preserve { get; set; }
        public override bool IsInvalid => handle == IntPtr.Zero;
        /// <summary>
        /// With Preserve set, the module stays loaded and release still reports success; platforms
        /// not listed also return true without unloading.
        /// </summary>
        protected override bool ReleaseHandle()
        {
            if (!Preserve)
            {
                switch (Environment.OSVersion.Platform)
                {
                    case PlatformID.Win32S:
                    case PlatformID.Win32Windows:
                    case PlatformID.Win32NT:
                        return Kernel32.FreeLibrary(handle);
                    case PlatformID.Unix:
                    case PlatformID.MacOSX:
                        // A zero result from the close call counts as success.
                        return libdl.dlclose(handle) == 0;
                }
            }
            return true;
        }
    }

    internal sealed class SafePrinterHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafePrinterHandle(string printerName) : base(ownsHandle: true)
        {
            // OpenPrinter writes the handle field directly through out; when it fails, the
            // Win32Exception takes the last native error.
            if (!Winspool.OpenPrinter(printerName, out handle, IntPtr.Zero))
                throw new Win32Exception();
        }

        protected override bool ReleaseHandle() => Winspool.ClosePrinter(handle);
    }
    
    internal sealed class NativeLibrary : IDisposable
    {
        private ModuleHandle? _handle;

        /// <summary>
        /// Loads with the plain loader for the current platform and throws
        /// PlatformNotSupportedException on any other platform. A null or zero handle becomes an
        /// InvalidOperationException, so a returned instance always holds a valid handle.
        /// </summary>
        public static NativeLibrary Load(string fileName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
            ModuleHandle? handle = null;
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.Win32NT:
                    handle = Kernel32.LoadLibrary(fileName);
                    break;
                case PlatformID.Unix:
                case PlatformID.MacOSX:
                    handle = libdl.dlopen(fileName, 2);
                    break;
                default:
                    throw new PlatformNotSupportedException();
            }
            if (handle == null || handle.IsInvalid)
                throw new InvalidOperationException($"Failed to load library '{fileName}'.");
            return new NativeLibrary(handle);
        }

        /// <summary>
        /// Takes the flagged loader call, which exists only on Windows platforms; every other
        /// platform throws.
        /// </summary>
        public static NativeLibrary Load(string fileName, LoadLibraryFlags flags)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
            ModuleHandle? handle = null;
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.Win32NT:
                    handle = Kernel32.LoadLibraryEx(fileName, IntPtr.Zero, flags);
                    break;
                default:
                    throw new PlatformNotSupportedException();
            }
            if (handle == null || handle.IsInvalid)
                throw new InvalidOperationException($"Failed to load library '{fileName}'.");
            return new NativeLibrary(handle);
        }

        private NativeLibrary(ModuleHandle handle) : base()
        {
            Verify.Argument.IsNotNull(handle, nameof(handle));
            _handle = handle;
        }

        public bool Preserve { get => _handle.Preserve; set => _handle.Preserve = value; }

        /// <summary>
        /// Raises the handle's reference count so it cannot be released while native code is using
        /// it; returns false when the handle is gone or invalid. Each true result must be matched
        /// by a later Release.
        /// </summary>
        public bool AddRef()
        {
            var success = false;
            if (_handle != null && !_handle.IsInvalid)
                _handle.DangerousAddRef(ref success);
            return success;
        }

        public void Release()
        {
            if (_handle != null && !_handle.IsInvalid)
                _handle.DangerousRelease();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IntPtr GetProcAddress(string methodName)
        {
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.Win32NT:
                    return Kernel32.GetProcAddress(_handle, methodName);
                case PlatformID.Unix:
                case PlatformID.MacOSX:
                    return libdl.dlsym(_handle, methodName);
                default:
                    throw new PlatformNotSupportedException();
            }
        }

        /// <summary>
        /// Returns null when the symbol is not found (zero address) instead of throwing. Throws
        /// once the library is disposed.
        /// </summary>
        public T? GetMethod<T>(string methodName) where T : Delegate
        {
            Verify.Argument.IsNotNull(methodName, nameof(methodName));
            Verify.State.IsNotDisposed(this, IsDisposed);
            var address = GetProcAddress(methodName);
            return address == IntPtr.Zero ? null : (T?)GetDelegateForFunctionPointer(address, typeof(T));
        }

        public Delegate GetMethod(string methodName, Type delegateType)
        {
            Verify.Argument.IsNotNull(methodName, nameof(methodName));
            Verify.Argument.IsNotNull(delegateType, nameof(delegateType));
            Verify.State.IsNotDisposed(this, IsDisposed);
            var address = GetProcAddress(methodName);
            return address == IntPtr.Zero ? null : GetDelegateForFunctionPointer(address, delegateType);
        }

        public bool IsDisposed
        {
            // Counts the library as disposed once Dispose cleared the field, or when the handle is
            // invalid or closed.
            get => _handle is null || _handle.IsInvalid || _handle.IsClosed;
        }

        public void Dispose()
        {
            // Clearing the field after disposing makes later Dispose calls do nothing and makes
            // IsDisposed report true.
            if (_handle != null)
            {
                _handle.Dispose();
                _handle = null;
            }
        }
    }

    internal sealed class NativePrinter : IDisposable
    {
        public static NativePrinter Open(string printerName) => new NativePrinter(new SafePrinterHandle(printerName));

        private NativePrinter(SafePrinterHandle handle) => Handle = handle;

        /// <summary>
        /// Returns the job id from StartDocPrinter after all bytes are written. A failed write
        /// deletes the job and rethrows, and EndDocPrinter runs on every path once the document has
        /// started.
        /// </summary>
        public int PrintRaw(string documentName, byte[] data)
        {
            Verify.Argument.IsNotNull(data, nameof(data));
            var di = new DOC_INFO_1
            {
                pDocName = documentName,
                pDataType = "RAW",
            };
            var jobId = Winspool.StartDocPrinter(Handle, 1, ref di);
            if (jobId == 0)
                throw new Win32Exception();
            try
            {
                // The array is pinned so the addresses handed to WritePrinter stay fixed while the
                // writes run.
                var data_handle = GCHandle.Alloc(data, GCHandleType.Pinned);
                try
                {
                    // WritePrinter may accept fewer bytes than offered, so the loop advances by
                    // written and retries the rest. For 10 bytes, a first write of 6 moves offset
                    // to 6, then 4 more reach 10 and the loop ends.
                    for (int offset = 0; ;)
                    {
                        var ptr = UnsafeAddrOfPinnedArrayElement(data, offset);
                        var total = data.Length - offset;
                        if (!Winspool.WritePrinter(Handle, ptr, total, out var written))
                            throw new Win32Exception();
                        if ((offset += written) < data.Length)
                            continue;
                        break;
                    }
                }
                catch
                {
                    // Removes the half-written job from the queue before the exception propagates.
                    Winspool.SetJob(Handle, jobId, 0, IntPtr.Zero, JOB_CONTROL.DELETE);
                    throw;
                }
                finally
                {
                    data_handle.Free();
                }
            }
            finally
            {
                Winspool.EndDocPrinter(Handle);
            }
            return jobId;
        }

        public SafePrinterHandle Handle { get; }

        public void Dispose() => Handle.Dispose();
    }
}
