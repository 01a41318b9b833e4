/*
 * Exposes unmanaged pointers for the stream and stack-descriptor read callbacks. The delegates are
 * rooted in static fields so the pointers stay valid for native calls.
 */
using System.Runtime.InteropServices;


namespace Dalledor.Imaging.Png;


internal static partial class StaticReadCallbacks
{
	private static readonly unsafe ReadCallbackDelegate _onStreamRead = OnStreamRead;
	private static readonly unsafe ReadCallbackDelegate _onStackDescriptorRead = OnStackDescriptorRead;

	public static readonly unsafe void* StreamReadPointer = Marshal.GetFunctionPointerForDelegate(_onStreamRead).ToPointer();
	public static readonly unsafe void* StackDescriptorReadPointer = Marshal.GetFunctionPointerForDelegate(_onStackDescriptorRead).ToPointer();
}
