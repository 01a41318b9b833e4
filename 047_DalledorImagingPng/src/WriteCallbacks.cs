/*
 * Abstract sink for encoded bytes. Its static delegates are rooted in fields, so the unmanaged
 * OnWritePointer and OnFlushPointer remain callable.
 */
using System.Runtime.InteropServices;


namespace Dalledor.Imaging.Png;


public abstract partial class WriteCallbacks
{
	private static readonly unsafe WriteCallbackDelegate _onWrite = OnWrite;
	private static readonly unsafe FlushCallbackDelegate _onFlush = OnFlush;

	internal static unsafe void* OnWritePointer { get; } = Marshal.GetFunctionPointerForDelegate(_onWrite).ToPointer();
	internal static unsafe void* OnFlushPointer { get; } = Marshal.GetFunctionPointerForDelegate(_onFlush).ToPointer();



	/// <summary>
	/// noFlush defaults to true, so OnFlush is skipped unless a subclass passes false.
	/// </summary>
	protected WriteCallbacks(bool noFlush = true)
	{
		NoFlush = noFlush;
	}

	internal bool NoFlush { get; }

	protected internal abstract unsafe void OnWrite(byte* data, int size);

	protected internal virtual void OnFlush()
	{
	}
}
