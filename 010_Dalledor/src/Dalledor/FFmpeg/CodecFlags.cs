/*
 * Codec option bits combined by OR into one int. Several bit positions are left unused.
 */
using System;

namespace Dalledor.FFmpeg
{
	[Flags]
	public enum CodecFlags
	{
		None = 0,
		Unaligned = 1 << 0,
		QScale = 1 << 1,
		_4MV = 1 << 2,
		OutputCorruptedFrames = 1 << 3,
		QPEL = 1 << 4,
		Pass1 = 1 << 9,
		Pass2 = 1 << 10,
		LoopFilter = 1 << 11,
		Gray = 1 << 13,
		PSNR = 1 << 15,
		[Obsolete("use codec parsers for packetizing input")]
		Truncated = 1 << 16,
		InterlacedDCT = 1 << 18,
		LowDelay = 1 << 19,
		GlobalHeader = 1 << 22,
		BitExact = 1 << 23,
		ACPrediction = 1 << 24,
		InterlacedME = 1 << 29,
		/// <summary>
		/// 1 &lt;&lt; 31 makes ClosedGOP negative, equal to int.MinValue.
		/// </summary>
		ClosedGOP = 1 << 31
	}
}
