/*
 * Picks, once per process, the byte-order variant of each multi-byte pixel format that matches the
 * running machine. Every public field is a static readonly value set during type initialization by
 * NativeEnding, which receives a big-endian member and a little-endian member and returns one of
 * them based on BitConverter.IsLittleEndian. Callers can then name a single format without
 * checking endianness themselves.
 */
using System;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Fields of this class is a more concise way to use native encoding-dependent formats. For example, <see cref="BGR32"/> will be equal [<see cref="PixelFormat.RGBA"/>, <see cref="PixelFormat.ABGR"/>].
	/// </summary>
	public static class NativePixelFormats
	{
		/// <summary>
		/// Returns be only when the host is not little-endian; on a little-endian host, for
		/// example, NativeEnding(GRAY16BE, GRAY16LE) yields GRAY16LE. Argument order matters:
		/// passing the pair the other way round would invert every field below.
		/// </summary>
		private static PixelFormat NativeEnding(PixelFormat be, PixelFormat le)
			=> BitConverter.IsLittleEndian is false ? be : le;

		#region Direct access
		/// <summary>
		/// The first six fields pair byte-reversed packed layouts instead of BE/LE suffixes: RGB32
		/// is ARGB on a big-endian host and BGRA on a little-endian one.
		/// </summary>
		public static readonly PixelFormat RGB32 = NativeEnding(PixelFormat.ARGB, PixelFormat.BGRA);
		/// <summary>
		/// Same scheme with alpha at the other end: RGBA on big-endian, ABGR on little-endian.
		/// </summary>
		public static readonly PixelFormat RGB32_1 = NativeEnding(PixelFormat.RGBA, PixelFormat.ABGR);
		/// <summary>
		/// RGB32 with red and blue swapped: ABGR on big-endian, RGBA on little-endian.
		/// </summary>
		public static readonly PixelFormat BGR32 = NativeEnding(PixelFormat.ABGR, PixelFormat.RGBA);
		/// <summary>
		/// BGRA on big-endian, ARGB on little-endian.
		/// </summary>
		public static readonly PixelFormat BGR32_1 = NativeEnding(PixelFormat.BGRA, PixelFormat.ARGB);
		/// <summary>
		/// The name starts with an underscore because a C# identifier cannot begin with a digit;
		/// the pair is _0RGB on big-endian and _BGR0 on little-endian.
		/// </summary>
		public static readonly PixelFormat _0RGB32 = NativeEnding(PixelFormat._0RGB, PixelFormat._BGR0);
		/// <summary>
		/// _0BGR on big-endian, _RGB0 on little-endian.
		/// </summary>
		public static readonly PixelFormat _0BGR32 = NativeEnding(PixelFormat._0BGR, PixelFormat._RGB0);
		/// <summary>
		/// From here on each pair differs only in the BE/LE suffix, and the field name is the
		/// format name with that suffix dropped.
		/// </summary>
		public static readonly PixelFormat GRAY9 = NativeEnding(PixelFormat.GRAY9BE, PixelFormat.GRAY9LE);
		public static readonly PixelFormat GRAY10 = NativeEnding(PixelFormat.GRAY10BE, PixelFormat.GRAY10LE);
		public static readonly PixelFormat GRAY12 = NativeEnding(PixelFormat.GRAY12BE, PixelFormat.GRAY12LE);
		public static readonly PixelFormat GRAY14 = NativeEnding(PixelFormat.GRAY14BE, PixelFormat.GRAY14LE);
		public static readonly PixelFormat GRAY16 = NativeEnding(PixelFormat.GRAY16BE, PixelFormat.GRAY16LE);
		public static readonly PixelFormat YA16 = NativeEnding(PixelFormat.YA16BE, PixelFormat.YA16LE);
		public static readonly PixelFormat RGB48 = NativeEnding(PixelFormat.RGB48BE, PixelFormat.RGB48LE);
		/// <summary>
		/// Packed 16-bit RGB formats store each pixel as one 16-bit word, so they need the same
		/// byte-order choice as the deeper grayscale formats above.
		/// </summary>
		public static readonly PixelFormat RGB565 = NativeEnding(PixelFormat.RGB565BE, PixelFormat.RGB565LE);
		public static readonly PixelFormat RGB555 = NativeEnding(PixelFormat.RGB555BE, PixelFormat.RGB555LE);
		public static readonly PixelFormat RGB444 = NativeEnding(PixelFormat.RGB444BE, PixelFormat.RGB444LE);
		public static readonly PixelFormat RGBA64 = NativeEnding(PixelFormat.RGBA64BE, PixelFormat.RGBA64LE);
		public static readonly PixelFormat BGR48 = NativeEnding(PixelFormat.BGR48BE, PixelFormat.BGR48LE);
		public static readonly PixelFormat BGR565 = NativeEnding(PixelFormat.BGR565BE, PixelFormat.BGR565LE);
		public static readonly PixelFormat BGR555 = NativeEnding(PixelFormat.BGR555BE, PixelFormat.BGR555LE);
		public static readonly PixelFormat BGR444 = NativeEnding(PixelFormat.BGR444BE, PixelFormat.BGR444LE);
		public static readonly PixelFormat BGRA64 = NativeEnding(PixelFormat.BGRA64BE, PixelFormat.BGRA64LE);
		/// <summary>
		/// High bit-depth planar YUV formats; the number after P is the bit depth, so on a
		/// little-endian host YUV420P10 resolves to YUV420P10LE.
		/// </summary>
		public static readonly PixelFormat YUV420P9 = NativeEnding(PixelFormat.YUV420P9BE, PixelFormat.YUV420P9LE);
		public static readonly PixelFormat YUV422P9 = NativeEnding(PixelFormat.YUV422P9BE, PixelFormat.YUV422P9LE);
		public static readonly PixelFormat YUV444P9 = NativeEnding(PixelFormat.YUV444P9BE, PixelFormat.YUV444P9LE);
		public static readonly PixelFormat YUV420P10 = NativeEnding(PixelFormat.YUV420P10BE, PixelFormat.YUV420P10LE);
		public static readonly PixelFormat YUV422P10 = NativeEnding(PixelFormat.YUV422P10BE, PixelFormat.YUV422P10LE);
		public static readonly PixelFormat YUV440P10 = NativeEnding(PixelFormat.YUV440P10BE, PixelFormat.YUV440P10LE);
		public static readonly PixelFormat YUV444P10 = NativeEnding(PixelFormat.YUV444P10BE, PixelFormat.YUV444P10LE);
		public static readonly PixelFormat YUV420P12 = NativeEnding(PixelFormat.YUV420P12BE, PixelFormat.YUV420P12LE);
		public static readonly PixelFormat YUV422P12 = NativeEnding(PixelFormat.YUV422P12BE, PixelFormat.YUV422P12LE);
		public static readonly PixelFormat YUV440P12 = NativeEnding(PixelFormat.YUV440P12BE, PixelFormat.YUV440P12LE);
		public static readonly PixelFormat YUV444P12 = NativeEnding(PixelFormat.YUV444P12BE, PixelFormat.YUV444P12LE);
		public static readonly PixelFormat YUV420P14 = NativeEnding(PixelFormat.YUV420P14BE, PixelFormat.YUV420P14LE);
		public static readonly PixelFormat YUV422P14 = NativeEnding(PixelFormat.YUV422P14BE, PixelFormat.YUV422P14LE);
		public static readonly PixelFormat YUV444P14 = NativeEnding(PixelFormat.YUV444P14BE, PixelFormat.YUV444P14LE);
		public static readonly PixelFormat YUV420P16 = NativeEnding(PixelFormat.YUV420P16BE, PixelFormat.YUV420P16LE);
		public static readonly PixelFormat YUV422P16 = NativeEnding(PixelFormat.YUV422P16BE, PixelFormat.YUV422P16LE);
		public static readonly PixelFormat YUV444P16 = NativeEnding(PixelFormat.YUV444P16BE, PixelFormat.YUV444P16LE);
		/// <summary>
		/// Planar RGB variants follow the same pattern; the GBRAP fields add an alpha plane.
		/// </summary>
		public static readonly PixelFormat GBRP9 = NativeEnding(PixelFormat.GBRP9BE, PixelFormat.GBRP9LE);
		public static readonly PixelFormat GBRP10 = NativeEnding(PixelFormat.GBRP10BE, PixelFormat.GBRP10LE);
		public static readonly PixelFormat GBRP12 = NativeEnding(PixelFormat.GBRP12BE, PixelFormat.GBRP12LE);
		public static readonly PixelFormat GBRP14 = NativeEnding(PixelFormat.GBRP14BE, PixelFormat.GBRP14LE);
		public static readonly PixelFormat GBRP16 = NativeEnding(PixelFormat.GBRP16BE, PixelFormat.GBRP16LE);
		public static readonly PixelFormat GBRAP10 = NativeEnding(PixelFormat.GBRAP10BE, PixelFormat.GBRAP10LE);
		public static readonly PixelFormat GBRAP12 = NativeEnding(PixelFormat.GBRAP12BE, PixelFormat.GBRAP12LE);
		public static readonly PixelFormat GBRAP16 = NativeEnding(PixelFormat.GBRAP16BE, PixelFormat.GBRAP16LE);
		/// <summary>
		/// Only 16-bit Bayer variants appear here, since single-byte samples have no byte order to
		/// choose.
		/// </summary>
		public static readonly PixelFormat BAYER_BGGR16 = NativeEnding(PixelFormat.BAYER_BGGR16BE, PixelFormat.BAYER_BGGR16LE);
		public static readonly PixelFormat BAYER_RGGB16 = NativeEnding(PixelFormat.BAYER_RGGB16BE, PixelFormat.BAYER_RGGB16LE);
		public static readonly PixelFormat BAYER_GBRG16 = NativeEnding(PixelFormat.BAYER_GBRG16BE, PixelFormat.BAYER_GBRG16LE);
		public static readonly PixelFormat BAYER_GRBG16 = NativeEnding(PixelFormat.BAYER_GRBG16BE, PixelFormat.BAYER_GRBG16LE);
		/// <summary>
		/// Floating-point formats also exist in both byte orders and are chosen the same way.
		/// </summary>
		public static readonly PixelFormat GBRPF32 = NativeEnding(PixelFormat.GBRPF32BE, PixelFormat.GBRPF32LE);
		public static readonly PixelFormat GBRAPF32 = NativeEnding(PixelFormat.GBRAPF32BE, PixelFormat.GBRAPF32LE);
		public static readonly PixelFormat GRAYF32 = NativeEnding(PixelFormat.GRAYF32BE, PixelFormat.GRAYF32LE);
		/// <summary>
		/// Planar YUV with an alpha plane, selected per host like the YUV fields above.
		/// </summary>
		public static readonly PixelFormat YUVA420P9 = NativeEnding(PixelFormat.YUVA420P9BE, PixelFormat.YUVA420P9LE);
		public static readonly PixelFormat YUVA422P9 = NativeEnding(PixelFormat.YUVA422P9BE, PixelFormat.YUVA422P9LE);
		public static readonly PixelFormat YUVA444P9 = NativeEnding(PixelFormat.YUVA444P9BE, PixelFormat.YUVA444P9LE);
		public static readonly PixelFormat YUVA420P10 = NativeEnding(PixelFormat.YUVA420P10BE, PixelFormat.YUVA420P10LE);
		public static readonly PixelFormat YUVA422P10 = NativeEnding(PixelFormat.YUVA422P10BE, PixelFormat.YUVA422P10LE);
		public static readonly PixelFormat YUVA444P10 = NativeEnding(PixelFormat.YUVA444P10BE, PixelFormat.YUVA444P10LE);
		public static readonly PixelFormat YUVA422P12 = NativeEnding(PixelFormat.YUVA422P12BE, PixelFormat.YUVA422P12LE);
		public static readonly PixelFormat YUVA444P12 = NativeEnding(PixelFormat.YUVA444P12BE, PixelFormat.YUVA444P12LE);
		public static readonly PixelFormat YUVA420P16 = NativeEnding(PixelFormat.YUVA420P16BE, PixelFormat.YUVA420P16LE);
		public static readonly PixelFormat YUVA422P16 = NativeEnding(PixelFormat.YUVA422P16BE, PixelFormat.YUVA422P16LE);
		public static readonly PixelFormat YUVA444P16 = NativeEnding(PixelFormat.YUVA444P16BE, PixelFormat.YUVA444P16LE);
		public static readonly PixelFormat XYZ12 = NativeEnding(PixelFormat.XYZ12BE, PixelFormat.XYZ12LE);
		public static readonly PixelFormat NV20 = NativeEnding(PixelFormat.NV20BE, PixelFormat.NV20LE);
		public static readonly PixelFormat AYUV64 = NativeEnding(PixelFormat.AYUV64BE, PixelFormat.AYUV64LE);
		/// <summary>
		/// Semi-planar formats with 16-bit samples, again resolved by host endianness.
		/// </summary>
		public static readonly PixelFormat P010 = NativeEnding(PixelFormat.P010BE, PixelFormat.P010LE);
		public static readonly PixelFormat P016 = NativeEnding(PixelFormat.P016BE, PixelFormat.P016LE);
		public static readonly PixelFormat Y210 = NativeEnding(PixelFormat.Y210BE, PixelFormat.Y210LE);
		public static readonly PixelFormat X2RGB10 = NativeEnding(PixelFormat.X2RGB10BE, PixelFormat.X2RGB10LE);
		public static readonly PixelFormat X2BGR10 = NativeEnding(PixelFormat.X2BGR10BE, PixelFormat.X2BGR10LE);
		public static readonly PixelFormat P210 = NativeEnding(PixelFormat.P210BE, PixelFormat.P210LE);
		public static readonly PixelFormat P410 = NativeEnding(PixelFormat.P410BE, PixelFormat.P410LE);
		public static readonly PixelFormat P216 = NativeEnding(PixelFormat.P216BE, PixelFormat.P216LE);
		/// <summary>
		/// Last entry; a new field follows the same form, passing its BE member first and its LE
		/// member second to NativeEnding.
		/// </summary>
		public static readonly PixelFormat P416 = NativeEnding(PixelFormat.P416BE, PixelFormat.P416LE);
		#endregion
	}
}
