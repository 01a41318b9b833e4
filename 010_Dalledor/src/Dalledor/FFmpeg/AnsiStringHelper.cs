/*
 * Copies a managed string as null-terminated ANSI text onto the HGlobal heap and hands it to
 * native calls as sbyte* or byte*.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Dalledor.FFmpeg;

internal unsafe ref struct AnsiStringHelper {
	private nint _pointer;

	public AnsiStringHelper(string? value)
		=> _pointer = value is not null ? Marshal.StringToHGlobalAnsi(value) : IntPtr.Zero;

	public nint Pointer
		=> _pointer;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static implicit operator sbyte*(AnsiStringHelper @string)
		=> (sbyte*) (void*) @string._pointer;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static implicit operator byte*(AnsiStringHelper @string)
		=> (byte*) (void*) @string._pointer;

	/// <summary>
	/// Zeroing the pointer after freeing makes a second Dispose do nothing.
	/// </summary>
	public void Dispose() {
		if (_pointer != IntPtr.Zero) {
			Marshal.FreeHGlobal(_pointer);
			_pointer = IntPtr.Zero;
		}
	}
}
