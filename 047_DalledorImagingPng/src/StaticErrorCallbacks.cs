/*
 * Exposes error callbacks to native code as raw pointers. Each delegate is rooted in a static
 * field so its pointer stays valid. StaticCallback turns the native message string into a
 * LibPngException.
 */
using System.Runtime.InteropServices;
using Dalledor.Imaging.Png.Native;


namespace Dalledor.Imaging.Png;


internal static partial class StaticErrorCallbacks
{
	private static readonly unsafe ErrorCallbackDelegate _onErrorCallback = OnErrorCallback;
	private static readonly unsafe ErrorCallbackDelegate _staticCallback = StaticCallback;

	public static readonly unsafe void* Pointer = Marshal.GetFunctionPointerForDelegate(_onErrorCallback).ToPointer();
	public static readonly unsafe void* StaticCallbackPointer = Marshal.GetFunctionPointerForDelegate(_staticCallback).ToPointer();



	private static unsafe void StaticCallback(png_struct* png, sbyte* msg)
	{
		throw new LibPngException(new string(msg));
	}
}
