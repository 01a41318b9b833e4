using System;
using System.Runtime.InteropServices;

namespace Dalledor.OpenGL
{
	/// <summary>
	/// An OpenGL rendering context (WGL) with the resources and states kept for it. A context is
	/// current on one thread at a time; <see cref="Current"/> and <see cref="CurrentDC"/> tell which
	/// one is current on the calling thread. <see cref="Null"/> stands for no context: making it
	/// current unbinds the thread's context.
	/// </summary>
	public sealed class RenderContext : IDisposable
	{
		[ThreadStatic]
		static RenderContext _current;
		[ThreadStatic]
		static IntPtr _currentDC;

		readonly IntPtr[] _sharedContexts;

		RenderContext(IntPtr handle, IntPtr deviceContext, IntPtr[] sharedContexts)
		{
			Handle = handle;
			DeviceContext = deviceContext;
			_sharedContexts = sharedContexts;
			Resources = new ResourceContainer();
			States = new StatesContainer();
		}

		public static RenderContext Null { get; } = new RenderContext(IntPtr.Zero, IntPtr.Zero, new IntPtr[0]);

		/// <summary>The context current on this thread; null when none is.</summary>
		public static RenderContext Current => _current;

		/// <summary>The device context the current context is bound to; zero when none is.</summary>
		public static IntPtr CurrentDC => _currentDC;

		public IntPtr Handle { get; }

		IntPtr DeviceContext { get; }

		public ResourceContainer Resources { get; }

		public StatesContainer States { get; }

		public string Renderer { get; private set; }

		public KhronosVersion GlVersion { get; private set; }

		public GlslVersion GlslVersion { get; private set; }

		public Wgl.Extensions WglExtensions { get; private set; } = new Wgl.Extensions(null);

		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Creates a context for <paramref name="hdc"/> (whose pixel format is set) and
		/// <paramref name="requiredSharedContexts"/> more that share its objects; reads what the driver
		/// tells of itself. Throws <see cref="KhronosException"/> when a context cannot be had.
		/// </summary>
		public static RenderContext Create(IntPtr hdc, int requiredSharedContexts)
		{
			Verify.Argument.IsNotNegative(requiredSharedContexts, nameof(requiredSharedContexts));

			var handle = Wgl.CreateContext(hdc);
			if (handle == IntPtr.Zero)
			{
				throw new KhronosException(Marshal.GetLastWin32Error(), "wglCreateContext() failed.");
			}

			var shared = new IntPtr[requiredSharedContexts];
			try
			{
				for (var i = 0; i < shared.Length; i++)
				{
					shared[i] = Wgl.CreateContext(hdc);
					if (shared[i] == IntPtr.Zero || !Wgl.ShareLists(handle, shared[i]))
					{
						throw new KhronosException(Marshal.GetLastWin32Error(), "Failed to create a shared OpenGL context.");
					}
				}
			}
			catch
			{
				foreach (var sharedHandle in shared)
				{
					Wgl.DeleteContext(sharedHandle);
				}

				Wgl.DeleteContext(handle);
				throw;
			}

			var context = new RenderContext(handle, hdc, shared);
			var previous = Current ?? Null;
			var previousDC = CurrentDC;
			try
			{
				context.MakeCurrent(hdc);
				context.Renderer = Gl.GetString(StringName.Renderer);
				context.GlVersion = KhronosVersion.Parse(Gl.GetString(StringName.Version), KhronosVersion.ApiGl);
				context.GlslVersion = GlslVersion.Parse(Gl.GetString(StringName.ShadingLanguageVersion));
				context.WglExtensions = new Wgl.Extensions(Wgl.GetExtensionsString(hdc));
			}
			catch
			{
				previous.TryMakeCurrent(previousDC);
				context.Dispose();
				throw;
			}

			previous.MakeCurrent(previousDC);
			return context;
		}

		/// <summary>
		/// Binds this context to <paramref name="hdc"/> on the calling thread; false when WGL refuses.
		/// </summary>
		public bool TryMakeCurrent(IntPtr hdc)
		{
			if (IsDisposed || !Wgl.MakeCurrent(hdc, Handle))
			{
				return false;
			}

			var isNull = Handle == IntPtr.Zero;
			_current = isNull ? null : this;
			_currentDC = isNull ? IntPtr.Zero : hdc;
			return true;
		}

		public void MakeCurrent(IntPtr hdc)
		{
			Verify.State.IsNotDisposed(this, IsDisposed);

			if (!TryMakeCurrent(hdc))
			{
				throw new KhronosException(Marshal.GetLastWin32Error(), "wglMakeCurrent() failed.");
			}
		}

		/// <summary>
		/// Frees the context's resources (with the context current, when it can be made so) and
		/// deletes the context.
		/// </summary>
		public void Dispose()
		{
			if (IsDisposed || Handle == IntPtr.Zero)
			{
				return;
			}

			var previous = Current == this ? Null : (Current ?? Null);
			var previousDC = Current == this ? IntPtr.Zero : CurrentDC;
			if (Current == this || TryMakeCurrent(DeviceContext))
			{
				Resources.Dispose();
				previous.TryMakeCurrent(previousDC);
			}
			else
			{
				Resources.Dispose();
			}

			foreach (var sharedHandle in _sharedContexts)
			{
				Wgl.DeleteContext(sharedHandle);
			}

			Wgl.DeleteContext(Handle);
			IsDisposed = true;
		}
	}
}
