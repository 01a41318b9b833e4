using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.IO;
using System.ComponentModel;
using Dalledor.Verify;

namespace Native
{
    /// <summary>
    /// Four bytes with no padding, in blue, green, red, reserved order, matching a bitmap colour
    /// table entry.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RGBQUAD
    {
        public readonly byte rgbBlue;
        public readonly byte rgbGreen;
        public readonly byte rgbRed;
        public readonly byte rgbReserved;

        /// <summary>
        /// Reads one byte per field. At end of stream ReadByte returns -1, which the cast turns
        /// into 255.
        /// </summary>
        public RGBQUAD(Stream stream)
        {
            rgbBlue = (byte)stream.ReadByte();
            rgbGreen = (byte)stream.ReadByte();
            rgbRed = (byte)stream.ReadByte();
            rgbReserved = (byte)stream.ReadByte();
        }

        /// <summary>
        /// ReadUInt32 is little-endian, so the lowest byte is blue and the byte order matches the
        /// stream constructor. For example, bytes 10 20 30 0 give 0x001E140A, so blue is 10 and red
        /// is 30.
        /// </summary>
        public RGBQUAD(BinaryReader br)
        {
            uint temp = br.ReadUInt32();
            rgbBlue = (byte)(temp);
            rgbGreen = (byte)(temp >> 8);
            rgbRed = (byte)(temp >> 16);
            rgbReserved = (byte)(temp >> 24);
        }
    }

    /// <summary>
    /// Owns a loaded library handle. Zero means invalid, and freeing uses the API that matches the
    /// platform that loaded it.
    /// </summary>
    internal sealed class ModuleHandle : SafeHandle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleHandle"/> class.
        /// </summary>
        public ModuleHandle() : base(IntPtr.Zero, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleHandle"/> class.
        /// </summary>
        /// <param name="handle">Native handle of the dynamic link library.</param>
        public ModuleHandle(IntPtr handle) : this()
        {
            // Takes ownership, so disposing this handle frees the library unless Preserve is set.
            SetHandle(handle);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the native library
        /// should not be released until a process termination.
        /// </summary>
        public bool Preserve { get; set; }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the handle value is invalid.
        /// </summary>
        /// <returns>
        /// true if the handle is not valid; otherwise, false.   In this case, the handle has the value <see
        /// cref="F:System.IntPtr.Zero"/>. 
        /// </returns>
        public override bool IsInvalid
        {
            get
            {
                return handle == IntPtr.Zero;
            }
        }

        /// <summary>
        /// When overridden in a derived class, executes the code required to free the handle.
        /// </summary>
        /// <returns>
        /// true if the handle is released successfully; otherwise, in the event of a catastrophic failure, false. 
        /// In this case, it generates a ReleaseHandleFailed Managed Debugging Assistant. 
        /// </returns>
        protected override bool ReleaseHandle()
        {
            // When Preserve is set, the library is never freed and stays loaded until the process
            // exits.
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
                        return libdl.dlclose(handle) == 0;
                }
            }

            // Also reached on platforms not listed above, where nothing is freed and success is
            // reported.
            return true;
        }
    }

    /// <summary>
    /// Owns a spooler printer handle. Both zero and -1 count as invalid.
    /// </summary>
    internal sealed class SafePrinterHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafePrinterHandle(string printerName)
            : base(true)
        {
            // OpenPrinter writes straight into the protected handle field, so the handle is owned
            // from the moment it is opened.
            if (!Winspool.OpenPrinter(printerName, out handle, IntPtr.Zero))
            {
                throw new Win32Exception();
            }
        }

        protected override bool ReleaseHandle()
        {
            return Winspool.ClosePrinter(handle);
        }
    }

    /// <summary>
    /// Represents a dynamic link library loaded with static typing using a
    /// native interop.
    /// </summary>
    internal sealed class NativeLibrary : IDisposable
    {
        private ModuleHandle _handle;

        /// <summary>
        /// Loads a dynamic link library and allows you to load methods by
        /// calling <see cref="GetMethod(string, System.Type)"/> or
        /// <see cref="GetMethod{T}(string)"/>.
        /// </summary>
        /// <param name="fileName">Filename of the library to load (e.g. .dll for windows and .so for linux).</param>
        /// <returns>A loaded NativeLibrary.</returns>
        public static NativeLibrary Load(string fileName)
        {
            Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

            ModuleHandle handle;
            // Any platform not listed throws PlatformNotSupportedException before anything is
            // loaded.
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

            // A failed load gives a null or zero handle. This is turned into an exception, so
            // callers never get an unloaded instance.
            if (handle == null || handle.IsInvalid)
            {
                throw new InvalidOperationException(string.Concat("Failed to load library '", fileName, "'."));
            }

            return new NativeLibrary(handle);
        }

        /// <summary>
        /// Loads a dynamic link library and allows you to load methods by
        /// calling <see cref="GetMethod(string, System.Type)"/> or
        /// <see cref="GetMethod{T}(string)"/>.
        /// </summary>
        /// <param name="fileName">Filename of the library to load (e.g. .dll for windows and .so for linux).</param>
        /// <param name="flags">Loading flags</param>
        /// <returns>A loaded NativeLibrary.</returns>
        public static NativeLibrary Load(string fileName, LoadLibraryFlags flags)
        {
            Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

            ModuleHandle handle;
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
            {
                throw new InvalidOperationException(string.Concat("Failed to load library '", fileName, "'."));
            }

            return new NativeLibrary(handle);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NativeLibrary"/> class.
        /// </summary>
        /// <param name="handle">Native handle of the dynamic link library.</param>
        private NativeLibrary(ModuleHandle handle)
        {
            Argument.IsNotNull(handle, "handle");

            _handle = handle;
        }

        public bool Preserve
        {
            get { return _handle.Preserve; }
            set { _handle.Preserve = value; }
        }

        /// <summary>
        /// Using <see cref="System.Runtime.InteropServices.SafeHandle"/> avoid native 
        /// library termination in critical section of execution by using 
        /// reference counting.
        /// </summary>
        /// <returns><c>true</c> if there is any handle, otherwise <c>false</c></returns>
        public bool AddRef()
        {
            bool result = false;
            if (_handle != null && !_handle.IsInvalid)
            {
                _handle.DangerousAddRef(ref result);
            }

            return result;
        }

        public void Release()
        {
            if (_handle != null && !_handle.IsInvalid)
            {
                _handle.DangerousRelease();
            }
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
        /// Loads a method with a typed delegate. If the delegate type is not
        /// known, i.e. <see cref="System.Delegate"/>, use <see
        /// cref="GetMethod(string, System.Type)"/> instead.
        /// </summary>
        /// <typeparam name="T">Delegate type.</typeparam>
        /// <param name="methodName">
        /// The method name to load. The method name is resolved in a
        /// case-sensitive manner.
        /// </param>
        /// <returns>A typed delegate of the method.</returns>
        public T GetMethod<T>(string methodName) where T : class
        {
            Argument.IsNotNull(methodName, "methodName");
            State.IsNotDisposed(this, IsDisposed);

            IntPtr address = GetProcAddress(methodName);

            // A missing export returns null rather than throwing, so callers must check the
            // result.
            if (address == IntPtr.Zero)
            {
                return null;
            }

            // Going through object lets the compiler accept the conversion from Delegate to the
            // type parameter.
            return (T)(object)Marshal.GetDelegateForFunctionPointer(address, typeof(T));
        }

        /// <summary>
        /// Loads a method with a delegate type. For typed delegates, use <see
        /// cref="GetMethod{T}(string)"/>.
        /// </summary>
        /// <param name="methodName">
        /// The method name to load. The method name is resolved in a
        /// case-sensitive manner.
        /// </param>
        /// <param name="delegateType">Delegate type.</param>
        /// <returns>A delegate of the method.</returns>
        public Delegate GetMethod(string methodName, Type delegateType)
        {
            Argument.IsNotNull(methodName, "methodName");
            Argument.IsNotNull(delegateType, "delegateType");
            State.IsNotDisposed(this, IsDisposed);

            IntPtr address = GetProcAddress(methodName);

            if (address == IntPtr.Zero)
            {
                return null;
            }

            return Marshal.GetDelegateForFunctionPointer(address, delegateType);
        }

        /// <summary>
        /// Gets a value indicating whether this instance has been disposed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisposed
        {
            get
            {
                // The field is read once, so a concurrent Dispose that sets it to null cannot fail
                // between the checks.
                ModuleHandle handle = _handle;
                return handle == null || handle.IsInvalid || handle.IsClosed;
            }
        }

        /// <summary>
        /// Releases dynamically loaded library associated with this object.
        /// </summary>
        public void Dispose()
        {
            if (_handle != null)
            {
                _handle.Dispose();
                // Clearing the field makes later Dispose calls do nothing and makes IsDisposed
                // report true.
                _handle = null;
            }
        }
    }

    /// <summary>
    /// Owns one opened printer and sends byte buffers to it as spooler jobs.
    /// </summary>
    internal sealed class NativePrinter : IDisposable
    {
        public static NativePrinter Open(string printerName)
        {
            var handle = new SafePrinterHandle(printerName);
            return new NativePrinter(handle);
        }

        private NativePrinter(SafePrinterHandle handle)
        {
            Handle = handle;
        }

        public int PrintRaw(string documentName, byte[] data)
        {
            Argument.IsNotNull(data, "data");

            // The RAW data type passes the bytes to the printer unchanged.
            var info = new DOC_INFO_1
            {
                pDocName = documentName,
                pDataType = "RAW",
            };

            // Level 1 matches the DOC_INFO_1 structure passed here. The job id returned is also
            // the method's result.
            int job = Winspool.StartDocPrinter(Handle, 1, ref info);
            if (job == 0)
            {
                throw new Win32Exception();
            }

            try
            {
                // Pinned so the address taken for each WritePrinter call stays valid for the whole
                // loop.
                var pinnedData = GCHandle.Alloc(data, GCHandleType.Pinned);
                try
                {
                    int offset = 0;
                    // WritePrinter may accept fewer bytes than asked, so writing resumes at the
                    // returned count. The loop runs at least once, so an empty array issues one
                    // zero-length write.
                    do
                    {
                        IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(data, offset);
                        int length = data.Length - offset;

                        int written;
                        if (!Winspool.WritePrinter(Handle, ptr, length, out written))
                        {
                            throw new Win32Exception();
                        }

                        offset += written;
                    } while (offset < data.Length);
                }
                catch
                {
                    // A failed write deletes the partly spooled job before the exception is
                    // rethrown.
                    Winspool.SetJob(Handle, job, 0, IntPtr.Zero, JOB_CONTROL.DELETE);
                    throw;
                }
                finally
                {
                    pinnedData.Free();
                }
            }
            finally
            {
                // Runs on success and on failure, so every started document is ended.
                Winspool.EndDocPrinter(Handle);
            }

            return job;
        }
        public SafePrinterHandle Handle { get; }

        public void Dispose()
        {
            Handle.Dispose();
        }
    }
}
