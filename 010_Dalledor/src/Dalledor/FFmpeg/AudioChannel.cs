/*
 * Single-bit flags for speaker positions in an unsigned 64-bit mask, so a channel set is the OR of
 * its members. Bits 18 through 28 are not assigned. Members from bit 31 upward need the ulong
 * base.
 */
using System;

namespace Dalledor.FFmpeg
{
	[Flags]
	public enum AudioChannel : ulong
	{
		FrontLeft = 1UL << 0,
		FrontRight = 1UL << 1,
		FrontCenter = 1UL << 2,
		LowFrequency = 1UL << 3,

		BackLeft = 1UL << 4,
		BackRight = 1UL << 5,

		FrontLeftOfCenter = 1UL << 6,
		FrontRightOfCenter = 1UL << 7,
		BackCenter = 1UL << 8,

		SideLeft = 1UL << 9,
		SideRight = 1UL << 10,

		TopCenter = 1UL << 11,
		TopFrontLeft = 1UL << 12,
		TopFrontCenter = 1UL << 13,
		TopFrontRight = 1UL << 14,
		TopBackLeft = 1UL << 15,
		TopBackCenter = 1UL << 16,
		TopBackRight = 1UL << 17,

		/// <summary>
		/// The numbering jumps here from bit 17 to bit 29.
		/// </summary>
		StereoLeft = 1UL << 29,
		StereoRight = 1UL << 30,

		WideLeft = 1UL << 31,
		/// <summary>
		/// The 1UL literal keeps this shift in 64 bits; an int shift by 32 would wrap back to 1.
		/// </summary>
		WideRight = 1UL << 32,

		SurroundDirectLeft = 1UL << 33,
		SurroundDirectRight = 1UL << 34,

		LowFrequency2 = 1UL << 35,

		TopSideLeft = 1UL << 36,
		TopSideRight = 1UL << 37,

		BottomFrontCenter = 1UL << 38,
		BottomFrontLeft = 1UL << 39,
		BottomFrontRight = 1UL << 40,
	}
}
