/*
 * Wraps a module loaded with LoadLibrary or LoadLibraryEx and turns its exports into delegates.
 * The ModuleHandle frees the module when it is released, unless Preserve is set. AddRef and
 * Release hold the handle open while a caller still uses a resolved delegate.
 */
using System;
using System.Runtime.InteropServices;
using Dalledor.Verify;

namespace Native
{
	sealed class NativeLibrary : IDisposable
	{
		private ModuleHandle _handle;

		public static NativeLibrary Load(string fileName)
		{
			Argument.IsNeitherNullNorWhitespace(fileName, "fileName");
			ModuleHandle handle = Kernel32.LoadLibrary(fileName);
			// A failed load throws instead of returning a wrapper, so every NativeLibrary starts
			// with a valid handle.
			if (handle == null || handle.IsInvalid)
				throw new InvalidOperationException(string.Format("Failed to load library '{0}'.", fileName));
			return new NativeLibrary(handle);
		}

		public static NativeLibrary Load(string fileName, LoadLibraryFlags flags)
		{
			Argument.IsNeitherNullNorWhitespace(fileName, "fileName");
			ModuleHandle handle = Kernel32.LoadLibraryEx(fileName, IntPtr.Zero, flags);
			if (handle == null || handle.IsInvalid)
				throw new InvalidOperationException(string.Format("Failed to load library '{0}'.", fileName));
			return new NativeLibrary(handle);
		}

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

		public bool AddRef()
		{
			bool success = false;
			// Returns false for a null or invalid handle; a true result must be matched by exactly
			// one Release call.
			if (_handle != null && !_handle.IsInvalid)
			{
				_handle.DangerousAddRef(ref success);
			}
			return success;
		}

		public void Release()
		{
			if (_handle != null && !_handle.IsInvalid)
			{
				_handle.DangerousRelease();
			}
		}

		public T GetMethod<T>(string methodName) where T : class
		{
			Argument.IsNotNull(methodName, "methodName");
			State.IsNotDisposed(this, IsDisposed);
			IntPtr pointer = Kernel32.GetProcAddress(_handle, methodName);
			// A missing export yields null, the default for a reference type, rather than an
			// exception.
			if (pointer == IntPtr.Zero)
				return default(T);
			return Marshal.GetDelegateForFunctionPointer(pointer, typeof(T)) as T;
		}

		public Delegate GetMethod(string methodName, Type delegateType)
		{
			Argument.IsNotNull(methodName, "methodName");
			Argument.IsNotNull(delegateType, "delegateType");
			State.IsNotDisposed(this, IsDisposed);
			IntPtr pointer = Kernel32.GetProcAddress(_handle, methodName);
			if (pointer == IntPtr.Zero)
				return null;
			return Marshal.GetDelegateForFunctionPointer(pointer, delegateType);
		}

		public bool IsDisposed
		{
			get
			{
				ModuleHandle h = _handle;
				// Dispose sets _handle to null, so a disposed wrapper reports true here, and that
				// is what GetMethod's IsNotDisposed check receives.
				return h == null || h.IsInvalid || h.IsClosed;
			}
		}

		public void Dispose()
		{
			if (_handle != null)
			{
				_handle.Dispose();
				_handle = null;
			}
		}
	}
}
