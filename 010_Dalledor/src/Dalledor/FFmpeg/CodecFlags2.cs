/*
 * Second set of codec option bits. DropFrameTimecode carries an Obsolete warning for any code that
 * uses it.
 */
using System;

namespace Dalledor.FFmpeg
{
	[Flags]
	public enum CodecFlags2
	{
		None = 0,
		Fast = 1 << 0,
		NoOutput = 1 << 2,
		LocalHeader = 1 << 3,
		[Obsolete("This flag is deprecated")]
		DropFrameTimecode = 1 << 13,
		Chunks = 1 << 15,
		IgnoreCrop = 1 << 16,
		ShowAll = 1 << 22,
		ExportMVS = 1 << 28,
		SkipManual = 1 << 29,
		RoFlushNoOp = 1 << 30
	}
}
