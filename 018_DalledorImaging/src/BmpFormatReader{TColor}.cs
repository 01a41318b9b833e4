/*
 * Reads a BMP stream into an image defined by a subclass. Load parses the file and info headers
 * and stores width, height, row order and row padding in fields. It then reads the optional
 * palette and 16bpp masks, moves to the pixel data and dispatches on the bit count. Each per-depth
 * loader is virtual and throws NotSupportedException unless a subclass overrides it. Overrides
 * read the pixels themselves using Width, Height, IsUpsideDown and AlignBytes, which are set only
 * once Load has read the info header.
 */
namespace Dalledor.Imaging {

	using System;
	using System.Globalization;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Text;
	using Native;

	internal abstract class BmpFormatReader<TColor> where TColor : struct {

		/// <summary>
		/// These are the default channel masks and shifts of the 16bpp layouts; the 5-5-5 masks
		/// apply whenever a 16bpp image carries no bit-field masks.
		/// </summary>
		protected const uint R_MASK_555 = 0x7C00;
		protected const uint G_MASK_555 = 0x03E0;
		protected const uint B_MASK_555 = 0x001F;
		protected const int R_OFFSET_555 = 10;
		protected const int G_OFFSET_555 = 5;
		protected const int B_OFFSET_555 = 0;

		protected const uint R_MASK_565 = 0xF800;
		protected const uint G_MASK_565 = 0x07E0;
		protected const uint B_MASK_565 = 0x001F;
		protected const int R_OFFSET_565 = 11;
		protected const int G_OFFSET_565 = 5;
		protected const int B_OFFSET_565 = 0;

		private int _width;
		private int _height;
		/// <summary>
		/// True when rows are stored bottom-up, which is the case whenever the header height is not
		/// negative.
		/// </summary>
		private bool _isUpsideDown;
		/// <summary>
		/// Padding bytes after each row, taken from ImagingUtility.GetAlignBytesCount for the width
		/// and bit count.
		/// </summary>
		private int _alignBytes;

		/// <summary>
		/// Called instead of any pixel loader when width or height is zero; no palette, masks or
		/// pixel data are read then.
		/// </summary>
		protected abstract void LoadEmptyImage();

		protected BmpFormatReader() {}

		public int Width {
			get {
				return _width;
			}
		}

		public int Height {
			get {
				return _height;
			}
		}

		protected bool IsUpsideDown {
			get {
				return _isUpsideDown;
			}
		}

		protected int AlignBytes {
			get {
				return _alignBytes;
			}
		}

		private static BITMAPFILEHEADER ReadFileHeader(BinaryReader br) {
			BITMAPFILEHEADER header = new BITMAPFILEHEADER(br);
			if (header.bfType != BITMAPFILEHEADER.BMP_MAGIC_COOKIE)
				throw new InvalidDataException("Stream does not contain BMP image.");
			return header;
		}

		private BITMAPINFOHEADER ReadInfoHeader(BinaryReader br) {
			BITMAPINFOHEADER header = new BITMAPINFOHEADER(br);
			if (!IsCompressionMethodSupported(header.biCompression))
				throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture,
					"Loading of bitmaps with compression method '{0}' " +
					"is not supported.", header.biCompression));

			int width = header.biWidth;
			if (width < 0)
				throw new InvalidDataException("Image width cannot be negative.");
			int height = header.biHeight;
			bool isUpsideDown;
			// A negative height marks top-down rows, and its magnitude becomes the height.
			if (height < 0) {
				isUpsideDown = false;
				height = -height;
			} else {
				isUpsideDown = true;
			}

			_width = width;
			_height = height;
			_isUpsideDown = isUpsideDown;

			_alignBytes = ImagingUtility.GetAlignBytesCount(width, header.biBitCount);

			return header;
		}

		/// <summary>
		/// Indexed depths get 2^bitCount records unless used colors is a nonzero smaller count;
		/// e.g. at 8bpp, 16 used colors reads 16, while 0 or 300 reads 256. Other depths carry no
		/// palette.
		/// </summary>
		private static int GetPaletteRecordsCount(short bitCount, uint usedColors) {
			switch (bitCount) {
			case 1:
			case 4:
			case 8:
				if (usedColors != 0 && usedColors < (uint) (1 << bitCount))
					return (int) usedColors;
				return 1 << bitCount;
			default:
				return 0;
			}
		}

		public void Load(Stream stream) {
			Verify.Argument.IsNotNull(stream, "stream");
			Verify.Argument.IsTrue(stream.CanRead, "stream", "Stream is not readable.");

			// bfOffBits counts from the start of the file header, so the start position is kept
			// for the absolute seek; a non-seekable stream is taken to start at 0.
			long startPosition = stream.CanSeek ? stream.Position : 0;
			// The reader is left open so the caller's stream is not disposed and the loaders can
			// read pixels from it directly.
			using (BinaryReader br = new BinaryReader(stream, Encoding.UTF8, true)) {
				var bfHeader = ReadFileHeader(br);
				int dataStart = bfHeader.bfOffBits;
				var biHeader = ReadInfoHeader(br);

				if (Width == 0 || Height == 0) {
					LoadEmptyImage();
					return;
				}

				int paletteSize = GetPaletteRecordsCount(biHeader.biBitCount, biHeader.biClrUsed);
				var palette = (paletteSize != 0) ? LoadPalette(br, paletteSize) : null;
				// A short palette is padded to 2^bitCount default entries, so any pixel index the
				// depth allows stays inside the array.
				if (palette != null) {
					int fullPaletteSize = 1 << biHeader.biBitCount;
					if (palette.Length < fullPaletteSize)
						Array.Resize(ref palette, fullPaletteSize);
				}

				uint rMask = R_MASK_555;
				uint gMask = G_MASK_555;
				uint bMask = B_MASK_555;
				// The three masks follow the info header only for 16bpp bit fields, so they must
				// be read before moving to the pixel data.
				bool hasMasks = biHeader.biBitCount == 16 && biHeader.biCompression == DibCompression.BITFIELDS;
				if (hasMasks) {
					rMask = br.ReadUInt32();
					gMask = br.ReadUInt32();
					bMask = br.ReadUInt32();
				}

				if (stream.CanSeek) {
					stream.Seek(startPosition + dataStart, SeekOrigin.Begin);
				} else {
					// Without seeking, the bytes already read (14 and 40 header bytes, 4 per
					// palette record, 12 for masks) are taken off bfOffBits and only the gap is
					// skipped; e.g. 1078 with a 256-entry palette leaves 0.
					int count = Marshal.SizeOf(typeof(BITMAPFILEHEADER)) +
						Marshal.SizeOf(typeof(BITMAPINFOHEADER)) +
						paletteSize * 4 + (hasMasks ? 12 : 0);
					dataStart -= count;
					while (dataStart-- > 0)
						stream.ReadByte();
				}

				// A bit count of 0 goes to LoadCompressed, which throws unless overridden.
				switch (biHeader.biBitCount) {
				case 0:
					LoadCompressed(stream, biHeader.biCompression);
					break;
				case 1:
					Load1bppIndexed(stream, palette);
					break;
				case 4:
					Load4bppIndexed(stream, palette);
					break;
				case 8:
					Load8bppIndexed(stream, palette);
					break;
				case 16: {
					Load16bpp(stream, rMask, gMask, bMask);
					break;
				}
				case 24:
					Load24bpp(stream);
					break;
				case 32:
					Load32bpp(stream);
					break;
				default:
					throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture,
						"Invalid bit count value: {0}.", biHeader.biBitCount));
				}
			}
		}

		/// <summary>
		/// Zero or negative counts do nothing; on a non-seekable stream bytes are consumed one at a
		/// time, and reading past the end is not reported.
		/// </summary>
		protected static void SkipBytes(Stream stream, int bytes) {
			if (bytes <= 0)
				return;
			if (stream.CanSeek)
				stream.Seek(bytes, SeekOrigin.Current);
			else
				while (bytes-- > 0) stream.ReadByte();
		}

		/// <summary>
		/// Checked while the info header is read, before any palette or pixel data.
		/// </summary>
		protected virtual bool IsCompressionMethodSupported(DibCompression compression) {
			switch (compression) {
			case DibCompression.RGB:
			case DibCompression.BITFIELDS:
				return true;
			}
			return false;
		}

		protected virtual TColor[] LoadPalette(BinaryReader br, int recordsCount) {
			throw new NotSupportedException("Loading of indexed bitmaps is not supported.");
		}

		protected virtual void LoadCompressed(Stream stream, DibCompression compression) {
			switch (compression) {
			case DibCompression.JPEG:
				throw new NotSupportedException("Loading of JPEG-compressed BMPs is not implemented.");
			case DibCompression.PNG:
				throw new NotSupportedException("Loading of PNG-compressed BMPs is not implemented.");
			}
			throw new InvalidDataException("Invalid bitmap format.");
		}

		protected virtual void Load1bppIndexed(Stream stream, TColor[] palette) {
			throw new NotSupportedException("Loading of 1bpp indexed bitmaps is not supported.");
		}

		protected virtual void Load4bppIndexed(Stream stream, TColor[] palette) {
			throw new NotSupportedException("Loading of 4bpp indexed bitmaps is not supported.");
		}

		protected virtual void Load8bppIndexed(Stream stream, TColor[] palette) {
			throw new NotSupportedException("Loading of 8bpp indexed bitmaps is not supported.");
		}

		/// <summary>
		/// Only the exact 5-5-5 or 5-6-5 masks are dispatched; any other combination is rejected.
		/// </summary>
		protected virtual void Load16bpp(Stream stream, uint rMask, uint gMask, uint bMask) {
			if (rMask == R_MASK_555 && gMask == G_MASK_555 && bMask == B_MASK_555) {
				Load16bpp555(stream);
				return;
			}
			if (rMask == R_MASK_565 && gMask == G_MASK_565 && bMask == B_MASK_565) {
				Load16bpp565(stream);
				return;
			}
			throw new NotSupportedException("Loading 16bpp bitmaps with color masks other than 5-5-5 and 5-6-5 is not supported.");
		}

		protected virtual void Load16bpp555(Stream stream) {
			throw new NotSupportedException("Loading of 16bpp-555 bitmaps is not supported.");
		}

		protected virtual void Load16bpp565(Stream stream) {
			throw new NotSupportedException("Loading of 16bpp-555 bitmaps is not supported.");
		}

		protected virtual void Load24bpp(Stream stream) {
			throw new NotSupportedException("Loading of 24bpp bitmaps is not supported.");
		}

		protected virtual void Load32bpp(Stream stream) {
			throw new NotSupportedException("Loading of 32bpp bitmaps is not supported.");
		}

	}

}
