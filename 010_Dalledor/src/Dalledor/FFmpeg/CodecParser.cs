/*
 * Wraps a native codec parser and exposes its codec IDs as a managed list.
 */
using System.Collections.Generic;
using FFmpeg;

namespace Dalledor.FFmpeg;

public unsafe partial class CodecParser {
	private readonly AVCodecParser* _parser;

	/// <summary>
	/// Counting stops at the first zero entry or at maxCount, so entries 7, 12, 0 give a two-item
	/// list, while no IDs at all give the shared empty array.
	/// </summary>
	private static IReadOnlyList<CodecID> GetCodecIDs(int* ptr, int maxCount = 5) {
		int count = 0;

		for (; count < maxCount && ptr[count] is not 0; ++count) { }

		if (count is 0)
			return Preallocated<CodecID>.EmptyArray;

		var result = new CodecID[count];
		for (int i = 0; i < count; ++i)
			result[i] = (CodecID) ptr[i];
		return result;
	}

	public IReadOnlyList<CodecID> CodecIDs { get; }
}
