/*
 * Bits choosing which extra data a codec exports alongside frames.
 */
using System;

namespace Dalledor.FFmpeg
{
	[Flags]
	public enum CodecExportData
	{
		None = 0,
		MotionVectors = 1 << 0,
		ProducerReferenceTime = 1 << 1,
		VideoEncodingParameters = 1 << 2,
		FilmGrain = 1 << 3
	}
}
