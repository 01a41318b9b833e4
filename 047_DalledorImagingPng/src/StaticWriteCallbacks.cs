/*
 * Exposes unmanaged pointers for the stream write, stream flush and buffer-chain write callbacks.
 * Each delegate is kept in a static field so its pointer stays valid.
 */
using System.Runtime.InteropServices;


namespace Dalledor.Imaging.Png;


internal static partial class StaticWriteCallbacks
{
	private static readonly unsafe WriteCallbackDelegate _onStreamWrite = OnStreamWrite;
	private static readonly unsafe WriteCallbackDelegate _onBufferChainWrite = OnBufferChainWrite;
	private static readonly unsafe FlushCallbackDelegate _onStreamFlush = OnStreamFlush;

	public static readonly unsafe void* StreamWritePointer = Marshal.GetFunctionPointerForDelegate(_onStreamWrite).ToPointer();
	public static readonly unsafe void* StreamFlushPointer = Marshal.GetFunctionPointerForDelegate(_onStreamFlush).ToPointer();
	public static readonly unsafe void* BufferChainWritePointer = Marshal.GetFunctionPointerForDelegate(_onBufferChainWrite).ToPointer();
	/// <summary>
	/// Null pointer that Encode passes as the flush callback when WriteCallbacks.NoFlush is set.
	/// </summary>
	public static readonly unsafe void* NoFlushPointer = null;
}
