/*
 * Named channel layouts, each the OR of AudioChannel bits. For example, Stereo 0x3 is
 * FrontLeft|FrontRight, and Mono 0x4 is FrontCenter alone.
 */
using System;

namespace Dalledor.FFmpeg
{
	[Flags]
	public enum AudioChannelLayout : ulong
	{
		Unspecified = 0x0UL,
		Mono = 0x4UL,
		Stereo = 0x3UL,
		Layout2p1 = 0xBUL,
		Layout2_1 = 0x103UL,
		Surround = 0x7UL,
		Layout3p1 = 0xFUL,

		Layout4p0 = 0x107UL,

		Layout4p1 = 0x10FUL,
		Layout2_2 = 0x603UL,

		Quad = 0x33UL,
		Layout5p0 = 0x607UL,

		/// <summary>
		/// 0x60F is FrontLeft, FrontRight, FrontCenter, LowFrequency (0xF) plus SideLeft|SideRight
		/// (0x600).
		/// </summary>
		Layout5p1 = 0x60FUL,
		Layout5p0Back = 0x37UL,
		Layout5p1Back = 0x3FUL,
		Layout6p0 = 0x707UL,
		Layout6p0Front = 0x6C3UL,
		Hexagonal = 0x137UL,
		Layout6p1 = 0x70FUL,
		Layout6p1Back = 0x13FUL,
		Layout6p1Front = 0x6CBUL,
		Layout7p0 = 0x637UL,
		Layout7p0Front = 0x6C7UL,
		Layout7p1 = 0x63FUL,
		Layout7p1Wide = 0x6CFUL,
		Layout7p1WideBack = 0xFFUL,
		Octagonal = 0x737UL,
		Hexadecimal = 0x18003F737UL,
		/// <summary>
		/// Bits 29 and 30, which are StereoLeft|StereoRight.
		/// </summary>
		StereoDownmix = 0x60000000UL,
		Native = 0x8000000000000000UL
	}
}
