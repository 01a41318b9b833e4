/*
 * Decodes BMP pixel data into a ColorMatrix whose cells hold Color24 values, one per pixel. The
 * base reader chooses the Load method for the bit depth and supplies the palette, Width, Height,
 * IsUpsideDown and AlignBytes. Each Load method first calls AllocateMemory to size the matrix,
 * then fills its Data array in place. Rows are Width cells long. When IsUpsideDown is set, the
 * first row read from the stream lands in the last row of the buffer, and filling moves upward.
 * When AlignBytes is nonzero, that many bytes are skipped after each row.
 */
namespace Dalledor.Imaging {

	using System.IO;
	using System.Text;
	using Native;

	internal sealed class ColorMatrixBmpLoader : BmpFormatReader<Color24> {

		private readonly ColorMatrix _matrix;

		public ColorMatrixBmpLoader(ColorMatrix matrix) {
			Verify.Argument.IsNotNull(matrix, "matrix");
			_matrix = matrix;
		}

		/// <summary>
		/// Resizes the target matrix to the image size and returns its backing array, so the loops
		/// below write directly into the matrix.
		/// </summary>
		private Color24[] AllocateMemory() {
			_matrix.Resize(Width, Height);
			return _matrix.Data;
		}

		/// <summary>
		/// Each palette record is read as one 4-byte value and passed whole to the Color24
		/// constructor.
		/// </summary>
		protected override Color24[] LoadPalette(BinaryReader br, int recordsCount) {
			var palette = new Color24[recordsCount];
			for (int i = 0; i < recordsCount; i++)
				palette[i] = new Color24(br.ReadUInt32());
			return palette;
		}

		/// <summary>
		/// Called for an image with no pixels, so the matrix is shrunk to 0 by 0.
		/// </summary>
		protected override void LoadEmptyImage() {
			_matrix.Resize(0, 0);
		}

		/// <summary>
		/// Bits are read from the most significant bit down. Each bit picks palette entry 0 or 1.
		/// </summary>
		protected override void Load1bppIndexed(Stream stream, Color24[] palette) {
			var buffer = AllocateMemory();
			int stride = AlignBytes;
			int width = Width;

			if (stride == 0) {
				// Rows are written from the bottom up. For width 4 and 3 rows (length 12), rows
				// start at 8, then 4, then 0, and the loop ends when pos drops below zero.
				if (IsUpsideDown) {
					int pos = buffer.Length - width;
					int rgbIndex = 0;
					while (pos >= 0) {
						int scanStart = pos, scanEnd = pos + width;
						// A shift of -1 forces a fresh byte. Resetting it per row keeps the unused
						// low bits of a row's last byte from spilling into the next row. For
						// example, width 10 reads 2 bytes and ignores 6 bits.
						int bitShift = -1;
						while (scanStart != scanEnd) {
							if (bitShift == -1) {
								bitShift = 7;
								rgbIndex = stream.ReadByte();
							}
							buffer[scanStart++] = palette[(rgbIndex >> bitShift--) & 0x01];
						}
						pos -= width;
					}
				} else {
					int pos = 0;
					int rgbIndex = 0;
					int bitShift = -1;
					while (pos < buffer.Length) {
						if (bitShift == -1) {
							bitShift = 7;
							rgbIndex = stream.ReadByte();
						}
						buffer[pos++] = palette[(rgbIndex >> bitShift--) & 0x01];
						// With no per-row skip, a row still ends on a byte boundary, so the bit
						// position is reset when pos reaches a multiple of width.
						if (pos % width == 0) bitShift = -1;
					}
				}
			} else {
				if (IsUpsideDown) {
					int pos = buffer.Length - width;
					int rgbIndex = 0;
					while (pos >= 0) {
						int scanStart = pos, scanEnd = pos + width;
						int bitShift = -1;
						while (scanStart != scanEnd) {
							if (bitShift == -1) {
								bitShift = 7;
								rgbIndex = stream.ReadByte();
							}
							buffer[scanStart++] = palette[(rgbIndex >> bitShift--) & 0x01];
						}
						// The alignment bytes after each row are discarded so the next read starts
						// at the next row.
						SkipBytes(stream, stride);
						pos -= width;
					}
				} else {
					int pos = 0;
					int rgbIndex = 0;
					while (pos < buffer.Length) {
						int scanStart = pos, scanEnd = pos + width;
						int bitShift = -1;
						while (scanStart != scanEnd) {
							if (bitShift == -1) {
								bitShift = 7;
								rgbIndex = stream.ReadByte();
							}
							buffer[scanStart++] = palette[(rgbIndex >> bitShift--) & 0x01];
						}
						SkipBytes(stream, stride);
						pos += width;
					}
				}
			}
		}

		/// <summary>
		/// Each byte carries two pixels: the high nibble is the left pixel and the low nibble the
		/// right.
		/// </summary>
		protected override void Load4bppIndexed(Stream stream, Color24[] palette) {
			var buffer = AllocateMemory();
			int stride = AlignBytes;
			int width = Width;
			if (stride == 0) {
				if (IsUpsideDown) {
					int pos = buffer.Length - width;
					while (pos >= 0) {
						int scanStart = pos, scanEnd = pos + width;
						if (width % 2 == 0) { // spare alignment
							while (scanStart != scanEnd) {
								int rgbIndex = stream.ReadByte();
								buffer[scanStart++] = palette[rgbIndex >> 4];
								buffer[scanStart++] = palette[rgbIndex & 0x0F];
							}
						} else {
							// For an odd width, the paired loop stops one cell early. The final
							// pixel comes from the high nibble of one more byte, and its low
							// nibble is ignored. For example, width 5 reads 3 bytes per row.
							scanEnd--;
							while (scanStart != scanEnd) {
								int rgbIndex = stream.ReadByte();
								buffer[scanStart++] = palette[rgbIndex >> 4];
								buffer[scanStart++] = palette[rgbIndex & 0x0F];
							}
							int lastIndex = stream.ReadByte();
							buffer[scanStart++] = palette[lastIndex >> 4];
						}
						pos -= width;
					}
				} else {
					int pos = 0;
					if (width % 2 == 0) { // spare alignment
						while (pos < buffer.Length) {
							int rgbIndex = stream.ReadByte();
							buffer[pos++] = palette[rgbIndex >> 4];
							buffer[pos++] = palette[rgbIndex & 0x0F];
						}
					} else {
						while (pos < buffer.Length) {
							// With no row skip, the odd-width case still counts rows with end, so
							// each row's last half byte is consumed before the next row begins.
							int end = pos + width - 1;
							while (pos < end) {
								int rgbIndex = stream.ReadByte();
								buffer[pos++] = palette[rgbIndex >> 4];
								buffer[pos++] = palette[rgbIndex & 0x0F];
							}
							int lastIndex = stream.ReadByte();
							buffer[pos++] = palette[lastIndex >> 4];
						}
					}
				}
			} else {
				if (IsUpsideDown) {
					int pos = buffer.Length - width;
					while (pos >= 0) {
						int scanStart = pos, scanEnd = pos + width;
						if (width % 2 == 0) { // spare alignment
							while (scanStart != scanEnd) {
								int rgbIndex = stream.ReadByte();
								buffer[scanStart++] = palette[rgbIndex >> 4];
								buffer[scanStart++] = palette[rgbIndex & 0x0F];
							}
						} else {
							scanEnd--;
							while (scanStart != scanEnd) {
								int rgbIndex = stream.ReadByte();
								buffer[scanStart++] = palette[rgbIndex >> 4];
								buffer[scanStart++] = palette[rgbIndex & 0x0F];
							}
							int lastIndex = stream.ReadByte();
							buffer[scanStart++] = palette[lastIndex >> 4];
						}
						SkipBytes(stream, stride);
						pos -= width;
					}
				} else {
					int pos = 0;
					while (pos < buffer.Length) {
						int rgbIndex;
						int scanStart = pos, scanEnd = pos + width;
						if (width % 2 == 0) { // spare alignment
							while (scanStart != scanEnd) {
								rgbIndex = stream.ReadByte();
								buffer[scanStart++] = palette[rgbIndex >> 4];
								buffer[scanStart++] = palette[rgbIndex & 0x0F];
							}
						} else {
							scanEnd--;
							while (scanStart != scanEnd) {
								rgbIndex = stream.ReadByte();
								buffer[scanStart++] = palette[rgbIndex >> 4];
								buffer[scanStart++] = palette[rgbIndex & 0x0F];
							}
							rgbIndex = stream.ReadByte();
							buffer[scanStart++] = palette[rgbIndex >> 4];
						}
						SkipBytes(stream, stride);
						pos += width;
					}
				}
			}
		}

		/// <summary>
		/// One byte per pixel, used directly as the palette index.
		/// </summary>
		protected override void Load8bppIndexed(Stream stream, Color24[] palette) {
			var buffer = AllocateMemory();
			int stride = AlignBytes;
			int width = Width;
			if (stride == 0) {
				if (IsUpsideDown) {
					int pos = buffer.Length - width;
					while (pos >= 0) {
						int scanStart = pos, scanEnd = pos + width;
						while (scanStart != scanEnd) {
							buffer[scanStart++] = palette[stream.ReadByte()];
						}
						pos -= width;
					}
				} else {
					// Top-down with no padding, so the whole buffer is filled in a single pass
					// over the stream.
					int pos = 0;
					while (pos < buffer.Length) {
						buffer[pos++] = palette[stream.ReadByte()];
					}
				}
			} else {
				if (IsUpsideDown) {
					int pos = buffer.Length - width;
					while (pos >= 0) {
						int scanStart = pos, scanEnd = pos + width;
						while (scanStart != scanEnd) {
							buffer[scanStart++] = palette[stream.ReadByte()];
						}
						SkipBytes(stream, stride);
						pos -= width;
					}
				} else {
					int pos = 0;
					while (pos < buffer.Length) {
						int scanStart = pos, scanEnd = pos + width;
						while (scanStart != scanEnd) {
							buffer[scanStart++] = palette[stream.ReadByte()];
						}
						SkipBytes(stream, stride);
						pos += width;
					}
				}
			}
		}

		/// <summary>
		/// Each pixel is a 16-bit value. The red, green and blue fields are isolated with their
		/// masks and offsets, then passed through PixelColorUtils.Expand5 to build the Color24.
		/// </summary>
		protected override void Load16bpp555(Stream stream) {
			var buffer = AllocateMemory();
			int stride = AlignBytes;
			int width = Width;

			// leaveOpen is true, so disposing this reader leaves the caller's stream open.
			// BinaryReader reads the 16-bit values in little-endian order.
			using (var br = new BinaryReader(stream, Encoding.UTF8, true)) {
				if (stride == 0) {
					if (IsUpsideDown) {
						for (int pos = buffer.Length - width; pos >= 0; ) {
							int scanStart = pos, scanEnd = pos + width;
							int prevPos = pos - width;
							while (scanStart != scanEnd) {
								ushort rgb = br.ReadUInt16();
								byte r = (byte) ((rgb & R_MASK_555) >> R_OFFSET_555);
								byte g = (byte) ((rgb & G_MASK_555) >> G_OFFSET_555);
								byte b = (byte) ((rgb & B_MASK_555) >> B_OFFSET_555);
								buffer[scanStart++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand5(g), PixelColorUtils.Expand5(b));
							}
							pos = prevPos;
						}
					} else {
						for (int pos = 0; pos < buffer.Length; ) {
							int scanStart = pos, scanEnd = pos + width;
							while (scanStart != scanEnd) {
								ushort rgb = br.ReadUInt16();
								byte r = (byte) ((rgb & R_MASK_555) >> R_OFFSET_555);
								byte g = (byte) ((rgb & G_MASK_555) >> G_OFFSET_555);
								byte b = (byte) ((rgb & B_MASK_555) >> B_OFFSET_555);
								buffer[scanStart++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand5(g), PixelColorUtils.Expand5(b));
							}
							pos = scanEnd;
						}
					}
				} else {
					if (IsUpsideDown) {
						for (int pos = buffer.Length - width; pos >= 0; ) {
							int scanStart = pos, scanEnd = pos + width;
							// The next row's start is taken before the inner loop advances
							// scanStart, so the outer loop can step upward.
							int prevPos = pos - width;
							while (scanStart != scanEnd) {
								ushort rgb = br.ReadUInt16();
								byte r = (byte) ((rgb & R_MASK_555) >> R_OFFSET_555);
								byte g = (byte) ((rgb & G_MASK_555) >> G_OFFSET_555);
								byte b = (byte) ((rgb & B_MASK_555) >> B_OFFSET_555);
								buffer[scanStart++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand5(g), PixelColorUtils.Expand5(b));
							}
							pos = prevPos;
							// Padding is skipped on the underlying stream after the row's values
							// have been read through the reader.
							SkipBytes(stream, stride);
						}
					} else {
						for (int pos = 0; pos < buffer.Length; ) {
							int scanStart = pos, scanEnd = pos + width;
							while (scanStart != scanEnd) {
								ushort rgb = br.ReadUInt16();
								byte r = (byte) ((rgb & R_MASK_555) >> R_OFFSET_555);
								byte g = (byte) ((rgb & G_MASK_555) >> G_OFFSET_555);
								byte b = (byte) ((rgb & B_MASK_555) >> B_OFFSET_555);
								buffer[scanStart++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand5(g), PixelColorUtils.Expand5(b));
							}
							pos = scanEnd;
							SkipBytes(stream, stride);
						}
					}
				}
			}
		}

		/// <summary>
		/// Follows the same row order and padding handling as the 555 loader, but with the 565
		/// masks and offsets, and green goes through Expand6 instead of Expand5.
		/// </summary>
		protected override void Load16bpp565(Stream stream) {
			var buffer = AllocateMemory();
			int stride = AlignBytes;
			int width = Width;

			using (var br = new BinaryReader(stream, Encoding.UTF8, true)) {
				if (stride == 0) {
					if (IsUpsideDown) {
						for (int pos = buffer.Length - width; pos >= 0;) {
							int scanStart = pos, scanEnd = pos + width;
							int prevPos = pos - width;
							while (scanStart != scanEnd) {
								ushort rgb = br.ReadUInt16();
								byte r = (byte) ((rgb & R_MASK_565) >> R_OFFSET_565);
								byte g = (byte) ((rgb & G_MASK_565) >> G_OFFSET_565);
								byte b = (byte) ((rgb & B_MASK_565) >> B_OFFSET_565);
								buffer[scanStart++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand6(g), PixelColorUtils.Expand5(b));
							}
							pos = prevPos;
						}
					} else {
						for (int pos = 0; pos < buffer.Length; ) {
							int scanStart = pos, scanEnd = pos + width;
							while (scanStart != scanEnd) {
								ushort rgb = br.ReadUInt16();
								byte r = (byte) ((rgb & R_MASK_565) >> R_OFFSET_565);
								byte g = (byte) ((rgb & G_MASK_565) >> G_OFFSET_565);
								byte b = (byte) ((rgb & B_MASK_565) >> B_OFFSET_565);
								buffer[scanStart++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand6(g), PixelColorUtils.Expand5(b));
							}
							pos = scanEnd;
						}
					}
				} else {
					if (IsUpsideDown) {
						for (int pos = buffer.Length - width; pos >= 0; ) {
							int scanStart = pos, scanEnd = pos + width;
							int prevPos = pos - width;
							while (scanStart != scanEnd) {
								ushort rgb = br.ReadUInt16();
								byte r = (byte) ((rgb & R_MASK_565) >> R_OFFSET_565);
								byte g = (byte) ((rgb & G_MASK_565) >> G_OFFSET_565);
								byte b = (byte) ((rgb & B_MASK_565) >> B_OFFSET_565);
								buffer[scanStart++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand6(g), PixelColorUtils.Expand5(b));
							}
							pos = prevPos;
							SkipBytes(stream, stride);
						}
					} else {
						for (int pos = 0; pos < buffer.Length; ) {
							int scanStart = pos, scanEnd = pos + width;
							while (scanStart != scanEnd) {
								ushort rgb = br.ReadUInt16();
								byte r = (byte) ((rgb & R_MASK_565) >> R_OFFSET_565);
								byte g = (byte) ((rgb & G_MASK_565) >> G_OFFSET_565);
								byte b = (byte) ((rgb & B_MASK_565) >> B_OFFSET_565);
								buffer[scanStart++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand6(g), PixelColorUtils.Expand5(b));
							}
							pos = scanEnd;
							SkipBytes(stream, stride);
						}
					}
				}
			}
		}

		/// <summary>
		/// Each pixel is three bytes. Their file order is reversed into the Color24 constructor's
		/// argument order.
		/// </summary>
		protected override void Load24bpp(Stream stream) {
			var buffer = AllocateMemory();
			int stride = AlignBytes;
			int width = Width;
			// A single 3-byte scratch array is reused for every pixel.
			var rgb = new byte[3];

			if (stride == 0) {
				if (IsUpsideDown) {
					for (int pos = buffer.Length - width; pos >= 0; ) {
						int scanStart = pos, scanEnd = pos + width;
						int prevPos = pos - width;
						while (scanStart != scanEnd) {
							stream.Read(rgb, 0, 3);
							buffer[scanStart++] = new Color24(rgb[2], rgb[1], rgb[0]);
						}
						pos = prevPos;
					}
				} else {
					for (int pos = 0; pos < buffer.Length; ) {
						int scanStart = pos, scanEnd = pos + width;
						while (scanStart != scanEnd) {
							stream.Read(rgb, 0, 3);
							buffer[scanStart++] = new Color24(rgb[2], rgb[1], rgb[0]);
						}
						pos = scanEnd;
					}
				}
			} else {
				if (IsUpsideDown) {
					for (int pos = buffer.Length - width; pos >= 0; ) {
						int scanStart = pos, scanEnd = pos + width;
						int prevPos = pos - width;
						while (scanStart != scanEnd) {
							stream.Read(rgb, 0, 3);
							buffer[scanStart++] = new Color24(rgb[2], rgb[1], rgb[0]);
						}
						pos = prevPos;
						SkipBytes(stream, stride);
					}
				} else {
					for (int pos = 0; pos < buffer.Length; ) {
						int scanStart = pos, scanEnd = pos + width;
						while (scanStart != scanEnd) {
							stream.Read(rgb, 0, 3);
							buffer[scanStart++] = new Color24(rgb[2], rgb[1], rgb[0]);
						}
						pos = scanEnd;
						SkipBytes(stream, stride);
					}
				}
			}
		}

		/// <summary>
		/// Each pixel is one 4-byte value handed to Color24. This method reads no padding bytes
		/// between rows.
		/// </summary>
		protected override void Load32bpp(Stream stream) {
			var buffer = AllocateMemory();
			int width = Width;

			using (var br = new BinaryReader(stream, Encoding.UTF8, true)) {
				if (IsUpsideDown) {
					for (int pos = buffer.Length - width; pos >= 0; ) {
						int scanStart = pos, scanEnd = pos + width;
						int prevPos = pos - width;
						while (scanStart != scanEnd) {
							buffer[scanStart++] = new Color24(br.ReadUInt32());
						}
						pos = prevPos;
					}
				} else {
					for (int pos = 0; pos < buffer.Length; ) {
						int scanStart = pos, scanEnd = pos + width;
						while (scanStart != scanEnd) {
							buffer[scanStart++] = new Color24(br.ReadUInt32());
						}
						pos = scanEnd;
					}
				}
			}
		}
	}

}
