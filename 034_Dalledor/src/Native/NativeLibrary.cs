/*
 * Wraps a ModuleHandle from LoadLibrary or LoadLibraryEx so callers can turn exported functions
 * into delegates and control when the module is freed. Both Load overloads throw
 * InvalidOperationException when no valid handle comes back. Disposing releases the handle, which
 * frees the module unless Preserve is set.
 */
using System;
using System.Runtime.InteropServices;
using Dalledor.Verify;

namespace Native
{
	/// <summary>
	/// Provides a higher-level wrapper around <see cref="Kernel32"/> for loading a native library 
	/// and resolving its exported functions. 
	/// </summary>
	internal sealed class NativeLibrary : IDisposable
	{
		#region Static Methods

		/// <summary>Loads the specified library <paramref name="fileName"/>.</summary>
		public static NativeLibrary Load(string fileName)
		{
			Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

			ModuleHandle module = Kernel32.LoadLibrary(fileName);

			if (module == null || module.IsInvalid)
			{
				throw new InvalidOperationException(string.Format("Failed to load library '{0}'.", fileName));
			}

			return new NativeLibrary(module);
		}

		/// <summary>Loads the specified library <paramref name="fileName"/> with the given <paramref name="flags"/>. </summary>
		public static NativeLibrary Load(string fileName, LoadLibraryFlags flags)
		{
			Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

			ModuleHandle module = Kernel32.LoadLibraryEx(fileName, IntPtr.Zero, flags);

			if (module == null || module.IsInvalid)
			{
				throw new InvalidOperationException(string.Format("Failed to load library '{0}'.", fileName));
			}

			return new NativeLibrary(module);
		}

		#endregion

		#region Fields

		/// <summary>
		/// Set to null by Dispose; IsDisposed and the GetMethod checks depend on that.
		/// </summary>
		private ModuleHandle _handle;

		#endregion

		#region Constructors

		private NativeLibrary(ModuleHandle handle)
		{
			Argument.IsNotNull(handle, "handle");
			_handle = handle;
		}

		#endregion

		#region Properties

		/// <summary>
		/// When true, releasing the handle leaves the module loaded, so delegates obtained from it
		/// stay callable after Dispose.
		/// </summary>
		public bool Preserve
		{
			get { return _handle.Preserve; }
			set { _handle.Preserve = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Raises the SafeHandle reference count so the module cannot be freed while in use; a true
		/// result must be paired with exactly one Release call. Returns false when the handle is
		/// gone or invalid.
		/// </summary>
		public bool AddRef()
		{
			var success = false;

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

		/// <summary>Retrieves a <typeparamref name="T"/> containing the address of an exported function or variable from a dynamic-link library (DLL).</summary>
		public T GetMethod<T>(string methodName) where T : class
		{
			Argument.IsNotNull(methodName, "methodName");
			State.IsNotDisposed(this, IsDisposed);

			// An export that does not exist gives a zero address and thus a null result rather
			// than an exception; T must be a delegate type for the conversion to succeed.
			var address = Kernel32.GetProcAddress(_handle, methodName);

			return address == IntPtr.Zero ? null : (T)(object)Marshal.GetDelegateForFunctionPointer(address, typeof(T));
		}

		public Delegate GetMethod(string methodName, Type delegateType)
		{
			Argument.IsNotNull(methodName, "methodName");
			Argument.IsNotNull(delegateType, "delegateType");
			State.IsNotDisposed(this, IsDisposed);

			var address = Kernel32.GetProcAddress(_handle, methodName);

			return address == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer(address, delegateType);
		}

		#endregion

		#region IDisposable Members

		public bool IsDisposed
		{
			get
			{
				var h = _handle;
				return (h == null || h.IsInvalid || h.IsClosed);
			}
		}

		/// <summary>
		/// Calling Dispose again after the first call does nothing, because the handle field is
		/// already null.
		/// </summary>
		public void Dispose()
		{
			if (_handle == null)
				return;

			_handle.Dispose();
			_handle = null;
		}

		#endregion
	}
}
