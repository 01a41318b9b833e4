/*
 * Codec capability bits in an int-backed enum, so several can be tested at once with HasFlag or a
 * mask. Members are not listed in bit order.
 */
using System;

namespace Dalledor.FFmpeg
{
	[Flags]
	public enum CodecCapabilities
	{
		None = 0,
		DrawHorizontalBand = 1 << 0,
		DR1 = 1 << 1,
		[Obsolete("Use parsers to always send proper frames.")]
		Truncated = 1 << 3,
		Delay = 1 << 5,
		SmallLastFrame = 1 << 6,
		Subframes = 1 << 8,
		Experimental = 1 << 9,
		ChannelConfiguration = 1 << 10,
		FrameThreads = 1 << 12,
		SliceThreads = 1 << 13,
		ParametersChange = 1 << 14,
		OtherThreads = 1 << 15,
		VariableFrameSize = 1 << 16,
		IntraOnly = 1 << 30,
		/// <summary>
		/// 1 &lt;&lt; 31 sets the int sign bit, so Lossless is the negative value int.MinValue.
		/// </summary>
		Lossless = 1 << 31,
		/// <summary>
		/// Bits 18 to 21 are listed after bits 30 and 31.
		/// </summary>
		Hardware = 1 << 18,
		Hybrid = 1 << 19,
		EncoderReorderedOpaque = 1 << 20,
		EncoderFlush = 1 << 21
	}
}
