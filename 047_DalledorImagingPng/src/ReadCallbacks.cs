/*
 * Abstract source of bytes for decoding. Its delegate lives in a static field so that the
 * unmanaged OnReadPointer stays callable.
 */
using System.Runtime.InteropServices;


namespace Dalledor.Imaging.Png;


public abstract partial class ReadCallbacks
{
	private static readonly unsafe ReadCallbackDelegate _onRead = OnRead;

	internal static unsafe void* OnReadPointer { get; } = Marshal.GetFunctionPointerForDelegate(_onRead).ToPointer();



	protected ReadCallbacks()
	{
	}

	protected abstract unsafe void OnRead(byte* data, int size);
}
