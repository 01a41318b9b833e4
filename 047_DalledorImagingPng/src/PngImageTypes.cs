using System;

namespace Dalledor.Imaging.Png;

// Defines the basic compression types
public enum CompressionType : byte
{
	/// <summary>
	/// All names share value 0 and compare equal.
	/// </summary>
	Base = 0,
	Default = 0,
	// The zlib deflate method, the one method PNG defines; 004's compressor names it so.
	Zlib = 0
}

// Defines the filter types available for PNG images.
public enum FilterType : byte
{
	Base = 0,
	Default = 0,
	// No intrapixel differencing: the base method, as 004's compressor names it.
	None = 0,
	/// <summary>
	/// Differs from Base only when the intrapixel filter is requested.
	/// </summary>
	IntrapixelDifferencing = 64   /* 0x40 */
}

// Defines the available interlace modes. ADAM7 is the typical interlaced
// image format.
public enum InterlaceType : byte
{
	None = 0,
	ADAM7 = 1
} 

/// <summary>
/// Types are built from the mask bits; e.g. Palette is 2 | 1 = 3 and RGBAlpha is 2 | 4 = 6.
/// </summary>
[Flags]
public enum ColorType : byte
{
	Gray = 0,
	MaskPalette = 1,
	MaskColor = 2,
	RGB = MaskColor,
	Palette = MaskColor | MaskPalette,
	MaskAlpha = 4,
	GrayAlpha = Gray | MaskAlpha,
	RGBAlpha = RGB | MaskAlpha
}
