/*
 * Allocates native FFmpeg structures and strings. AllocateString encodes a managed string into a
 * Memory.Allocate buffer and appends a zeroed terminator, and the caller owns the result; if
 * encoding throws, the buffer is freed before the exception is rethrown.
 */
using System;
using System.Text;
using FFmpeg;

namespace Dalledor.FFmpeg;

internal static unsafe partial class Allocator {
	public static AVSubtitle* AllocateSubtitle()
		=> AllocDefault<AVSubtitle>();
	public static AVChapter* AllocateChapter()
		=> AllocDefault<AVChapter>();
	public static sbyte* AllocateString(Encoding encoding, string? value) {
		Verify.Argument.IsNotNull(encoding);

		if (value is null)
			return null;

		// The terminator is one byte wide for single-byte encodings and at least
		// GetMaxByteCount(1) bytes otherwise, so a 5-byte string in a single-byte encoding gets a
		// 6-byte buffer.
		int bytes = encoding.IsSingleByte ? 1 : System.Math.Max(1, encoding.GetMaxByteCount(1));
		int size = encoding.GetByteCount(value);
		sbyte* result = (sbyte*) Memory.Allocate((nuint) (size + bytes));

		try {
			fixed (char* pointer = value)
				encoding.GetBytes(pointer,
								  value.Length,
								  (byte*) result,
								  size);
		}
		catch {
			Memory.Free(result);
			throw;
		}

		for (int i = size; i < size + bytes; ++i)
			result[i] = 0;

		return result;
	}
}
