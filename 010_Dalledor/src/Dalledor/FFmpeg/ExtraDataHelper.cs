/*
 * Copies codec extradata into a new native buffer that the caller owns. An empty segment yields
 * null, and the buffer is freed before a copy failure is rethrown.
 */
using System;
using System.Runtime.InteropServices;

namespace Dalledor.FFmpeg;

internal static unsafe class ExtraDataHelper {
	public static byte* Copy(ArraySegment<byte> data) {
		if (data.Count == 0)
			return null;

		const int inputPadding = 32;
		// Twice inputPadding gives 64 bytes after the data, all zeroed below, so the buffer holds
		// Count + 64 bytes.
		const int extraPadding = inputPadding * 2;

		byte* result = (byte*) Memory.Allocate((nuint) (data.Count + extraPadding));

		if (result == null)
			throw new FFmpegException("Failed to allocate memory for codec extradata.");

		try {
			Marshal.Copy(data.Array!, data.Offset, (nint) result, data.Count);

			for (int i = data.Count; i < data.Count + extraPadding; ++i)
				result[i] = 0;
		}
		catch {
			Memory.Free(result);
			throw;
		}

		return result;
	}
}
