/*
 * Decodes the pixel array of an uncompressed BMP into a Matrix, turning each pixel of any
 * supported depth into one byte. Each Load override receives a context with width, height, row
 * padding (AlignBytes) and row order (IsUpsideDown). The indexed loaders also receive a
 * one-byte-per-index palette of the kind LoadPalette returns. Every loader first resizes the
 * matrix through AllocateMemory and then writes directly into its Data array. It fills rows either
 * from the last row back to the first or in stream order, and skips the padding bytes after each
 * row. Indexed depths look their pixels up in the palette, while direct-colour depths pass their
 * red, green and blue values through RGB24toY8.
 */
using System.IO;
using System.Text;
using Dalledor.Properties;

namespace Dalledor.Imaging
{
	public sealed class MatrixBmpReader : BmpFormatReader<Matrix, byte>
	{
		#region Static

		/// <summary>
		/// Shared ready-made instance; the class declares no fields of its own, so one object can
		/// serve every call.
		/// </summary>
		public static MatrixBmpReader Instance { get; } = new MatrixBmpReader();

		#endregion

		public MatrixBmpReader()
		{
		}

		/// <summary>
		/// Resizes the matrix to the context's width and height and returns its Data array, so the
		/// loaders write pixels straight into the matrix. The loaders step through that array in
		/// rows of Width bytes, so it has to be laid out row after row with no gaps.
		/// </summary>
		private static byte[] AllocateMemory(Matrix matrix, BmpFormatReaderContext context)
		{
			// Allocate buffer
			matrix.Resize(context.Width, context.Height);

			return matrix.Data;
		}

		protected override byte[] LoadPalette(BinaryReader br, int recordsCount)
		{
			// Starts true whenever the count is not 256, so only a full 256-entry table can ever
			// come back as null.
			bool isDefaultPalette = recordsCount != 256;

			// Cover every index an 8-bit pixel can hold; entries beyond the file's records stay black
			byte[] palette = new byte[System.Math.Max(recordsCount, 256)];
			for (int i = 0; i < recordsCount; i++)
			{
				// Pixel component order: b-g-r-x
				uint rgb = br.ReadUInt32();
				// ReadUInt32 is little-endian, so the lowest byte is blue, then green, then red,
				// and the top byte is ignored. For example, the bytes 10 20 30 0 give blue 10,
				// green 20 and red 30.
				byte blue = unchecked((byte)rgb);
				byte green = unchecked((byte)(rgb >> 8));
				byte red = unchecked((byte)(rgb >> 16));

				// Each entry is reduced to the single byte that RGB24toY8 gives for its colour.
				palette[i] = PixelColorUtils.RGB24toY8(red, green, blue);
				// One entry whose byte differs from its own index is enough to keep the table.
				if (palette[i] != i)
				{
					isDefaultPalette = true;
				}
			}
			// Null means exactly 256 entries, each mapping index i to byte i, so the raw indices
			// already are the output and Load8bppIndexed skips its lookup pass.
			if (!isDefaultPalette)
			{
				return null;
			}
			return palette;
		}

		protected override void Load1bppIndexed(Matrix matrix, Stream stream, BmpFormatReaderContext context, byte[] palette)
		{
			// Unlike the 8-bit loader, this loader needs a table, and a null palette is rejected
			// before the matrix is resized.
			if (palette == null)
				throw new System.ArgumentNullException(nameof(palette));

			// Allocate buffer
			byte[] buffer = AllocateMemory(matrix, context);

			// Read buffer
			int alignBytes = context.AlignBytes;
			int width = context.Width;
			if (alignBytes == 0)
			{
				if (context.IsUpsideDown)
				{
					// Rows are filled from the last matrix row back to the first. For width 4 and
					// a 12-byte buffer, rowIndex takes 8, then 4, then 0, so the first row in the
					// stream lands at the bottom.
					for (int rowIndex = buffer.Length - width; rowIndex >= 0; rowIndex -= width)
					{
						int dataIndex = rowIndex;
						int dataEndIndex = dataIndex + width;
						// Starting at -1 forces a fresh byte at the start of every row, so a row
						// never uses bits left over from the previous row's last byte.
						int shift = -1;
						int rgb = 0;
						while (dataIndex != dataEndIndex)
						{
							if (shift == -1)
							{
								shift = 7;
								rgb = stream.ReadByte();
							}
							// Bits are taken high end first: byte 0xA0 yields 1, 0, 1, 0, 0, 0, 0,
							// 0, and each bit selects palette[0] or palette[1].
							buffer[dataIndex++] = palette[(rgb >> shift--) & 0x01];
						}
					}
				}
				else
				{
					// With no padding the row bytes are contiguous, but each row still starts on
					// a new byte, so the leftover bits of a row's last byte are dropped.
					int dataIndex = 0;
					int rgb = 0;
					int shift = -1;
					while (dataIndex < buffer.Length)
					{
						// For width 10 this reset fires at indices 0, 10 and 20. Each row
						// therefore reads two bytes and leaves the last six bits of its second
						// byte unused.
						if (dataIndex % width == 0)
							shift = -1;
						if (shift == -1)
						{
							shift = 7;
							rgb = stream.ReadByte();
						}
						buffer[dataIndex++] = palette[(rgb >> shift--) & 0x01];
					}
				}
			}
			else
			{
				if (context.IsUpsideDown)
				{
					for (int rowIndex = buffer.Length - width; rowIndex >= 0; rowIndex -= width)
					{
						int dataIndex = rowIndex;
						int dataEndIndex = dataIndex + width;
						int shift = -1;
						int rgb = 0;
						while (dataIndex != dataEndIndex)
						{
							if (shift == -1)
							{
								shift = 7;
								rgb = stream.ReadByte();
							}
							buffer[dataIndex++] = palette[(rgb >> shift--) & 0x01];
						}
						// Padding is skipped only after the row's own bytes, so the next row
						// begins at the next padded boundary in the stream.
						SkipBytes(stream, alignBytes);
					}
				}
				else
				{
					int dataIndex = 0;
					int rgb = 0;
					while (dataIndex < buffer.Length)
					{
						int dataEndIndex = dataIndex + width;
						// Reset for every row, for the same reason as in the upside-down branch.
						int shift = -1;
						while (dataIndex != dataEndIndex)
						{
							if (shift == -1)
							{
								shift = 7;
								rgb = stream.ReadByte();
							}
							buffer[dataIndex++] = palette[(rgb >> shift--) & 0x01];
						}
						SkipBytes(stream, alignBytes);
					}
				}
			}
		}

		protected override void Load4bppIndexed(Matrix matrix, Stream stream, BmpFormatReaderContext context, byte[] palette)
		{
			if (palette == null)
				throw new System.ArgumentNullException(nameof(palette));

			// Allocate buffer
			byte[] buffer = AllocateMemory(matrix, context);

			// Read buffer
			int alignBytes = context.AlignBytes;
			int width = context.Width;
			if (alignBytes == 0)
			{
				if (context.IsUpsideDown)
				{
					for (int rowIndex = buffer.Length - width; rowIndex >= 0; rowIndex -= width)
					{
						int dataIndex = rowIndex;
						int dataEndIndex = dataIndex + width;
						// Each byte holds two pixels, high nibble first: byte 0x3C yields
						// palette[3] and then palette[12].
						if (width % 2 == 0)
						{
							while (dataIndex != dataEndIndex)
							{
								int rgb = stream.ReadByte();
								buffer[dataIndex++] = palette[rgb >> 4];
								buffer[dataIndex++] = palette[rgb & 0x0F];
							}
						}
						else
						{
							// Stopping one pixel short keeps the pair loop from running past the
							// row end. Width 5 reads two full bytes for four pixels, then a third
							// byte whose low nibble is dropped.
							--dataEndIndex;
							while (dataIndex != dataEndIndex)
							{
								int rgb = stream.ReadByte();
								buffer[dataIndex++] = palette[rgb >> 4];
								buffer[dataIndex++] = palette[rgb & 0x0F];
							}
							int rgb1 = stream.ReadByte();
							buffer[dataIndex++] = palette[rgb1 >> 4];
						}
					}
				}
				else
				{
					int dataIndex = 0;
					// Without padding each row still starts on a new byte, so an odd width takes
					// only the high nibble of the row's last byte.
					if (width % 2 == 0)
					{
						// With an even width every row ends on a whole byte, and with no padding
						// the rows follow each other directly, so one pass of byte pairs fills the
						// whole buffer.
						while (dataIndex < buffer.Length)
						{
							int rgb = stream.ReadByte();
							buffer[dataIndex++] = palette[rgb >> 4];
							buffer[dataIndex++] = palette[rgb & 0x0F];
						}
					}
					else
					{
						while (dataIndex < buffer.Length)
						{
							// Ends one pixel early so the pair loop leaves room for the row's
							// final high-nibble pixel.
							int dataEndIndex = dataIndex + width - 1;
							while (dataIndex < dataEndIndex)
							{
								int rgb = stream.ReadByte();
								buffer[dataIndex++] = palette[rgb >> 4];
								buffer[dataIndex++] = palette[rgb & 0x0F];
							}
							int rgb1 = stream.ReadByte();
							buffer[dataIndex++] = palette[rgb1 >> 4];
						}
					}
				}
			}
			else
			{
				if (context.IsUpsideDown)
				{
					for (int rowIndex = buffer.Length - width; rowIndex >= 0; rowIndex -= width)
					{
						int dataIndex = rowIndex;
						int dataEndIndex = dataIndex + width;
						if (width % 2 == 0)
						{
							while (dataIndex != dataEndIndex)
							{
								int rgb = stream.ReadByte();
								buffer[dataIndex++] = palette[rgb >> 4];
								buffer[dataIndex++] = palette[rgb & 0x0F];
							}
						}
						else
						{
							--dataEndIndex;
							while (dataIndex != dataEndIndex)
							{
								int rgb = stream.ReadByte();
								buffer[dataIndex++] = palette[rgb >> 4];
								buffer[dataIndex++] = palette[rgb & 0x0F];
							}
							int rgb1 = stream.ReadByte();
							buffer[dataIndex++] = palette[rgb1 >> 4];
						}
						// Skipped after the row's last byte, including the half-used byte of an
						// odd width.
						SkipBytes(stream, alignBytes);
					}
				}
				else
				{
					int dataIndex = 0;
					while (dataIndex < buffer.Length)
					{
						int rgb;
						int dataEndIndex = dataIndex + width;
						if (width % 2 == 0)
						{
							while (dataIndex != dataEndIndex)
							{
								rgb = stream.ReadByte();
								buffer[dataIndex++] = palette[rgb >> 4];
								buffer[dataIndex++] = palette[rgb & 0x0F];
							}
						}
						else
						{
							--dataEndIndex;
							while (dataIndex != dataEndIndex)
							{
								rgb = stream.ReadByte();
								buffer[dataIndex++] = palette[rgb >> 4];
								buffer[dataIndex++] = palette[rgb & 0x0F];
							}
							rgb = stream.ReadByte();
							buffer[dataIndex++] = palette[rgb >> 4];
						}
						SkipBytes(stream, alignBytes);
					}
				}
			}
		}

		/// <summary>
		/// Copies the raw indices byte for byte with ReadBytes, then maps them through the palette
		/// in a separate pass. A null palette leaves the indices as the output.
		/// </summary>
		protected override void Load8bppIndexed(Matrix matrix, Stream stream, BmpFormatReaderContext context, byte[] palette)
		{
			// Allocate buffer
			byte[] buffer = AllocateMemory(matrix, context);

			// Read buffer
			int alignBytes = context.AlignBytes;
			int width = context.Width;
			if (alignBytes == 0)
			{
				if (context.IsUpsideDown)
				{
					// One ReadBytes per row, from the last matrix row back to the first.
					for (int dataIndex = buffer.Length - width; dataIndex >= 0; dataIndex -= width)
					{
						ReadBytes(stream, buffer, dataIndex, width);
					}
				}
				else
				{
					// With no padding and stream-order rows, the pixel array matches the buffer
					// exactly, so a single read fills it.
					ReadBytes(stream, buffer, 0, buffer.Length);
				}
			}
			else
			{
				if (context.IsUpsideDown)
				{
					for (int dataIndex = buffer.Length - width; dataIndex >= 0; dataIndex -= width)
					{
						ReadBytes(stream, buffer, dataIndex, width);
						SkipBytes(stream, alignBytes);
					}
				}
				else
				{
					int dataIndex = 0;
					while (dataIndex < buffer.Length)
					{
						ReadBytes(stream, buffer, dataIndex, width);
						SkipBytes(stream, alignBytes);
						dataIndex += width;
					}
				}
			}

			// The lookup runs after all reads so the copy loops stay plain byte reads. Every index
			// is below 256, and a palette from LoadPalette has at least 256 entries.
			if (palette != null)
			{
				for (int i = 0; i < buffer.Length; i++)
				{
					buffer[i] = palette[buffer[i]];
				}
			}
		}

		protected override void Load16bpp555(Matrix matrix, Stream stream, BmpFormatReaderContext context)
		{
			// Allocate buffer
			byte[] buffer = AllocateMemory(matrix, context);

			// Read buffer
			int alignBytes = context.AlignBytes;
			int width = context.Width;
			// leaveOpen is true, so disposing the reader at the end of the block leaves the stream
			// open. The encoding has no effect on numeric reads.
			using (BinaryReader br = new BinaryReader(stream, Encoding.UTF8, true))
			{
				if (alignBytes == 0)
				{
					if (context.IsUpsideDown)
					{
						for (int rowIndex = buffer.Length - width; rowIndex >= 0; rowIndex -= width)
						{
							int dataIndex = rowIndex;
							int dataEndIndex = dataIndex + width;
							while (dataIndex != dataEndIndex)
							{
								// ReadUInt16 is little-endian, so the file bytes 0xFF 0x7F give
								// 0x7FFF.
								ushort rgb = br.ReadUInt16();
								// The 5-5-5 layout leaves the top bit unused. Each channel holds
								// 0..31 and is scaled to 0..255 before the brightness
								// conversion.
								byte red = (byte)((rgb & 0x7C00) >> 10);
								// For example, 0x7FFF gives red 31, green 31 and blue 31, the top
								// of the 0..31 range.
								byte green = (byte)((rgb & 0x03E0) >> 5);
								byte blue = (byte)(rgb & 0x001F);

								// Expand5 widens each 5-bit value before RGB24toY8 combines the
								// three into the stored byte.
								buffer[dataIndex++] = PixelColorUtils.RGB24toY8(PixelColorUtils.Expand5(red), PixelColorUtils.Expand5(green), PixelColorUtils.Expand5(blue));
							}
						}
					}
					else
					{
						int dataIndex = 0;
						while (dataIndex < buffer.Length)
						{
							int dataEndIndex = dataIndex + width;
							while (dataIndex != dataEndIndex)
							{
								ushort rgb = br.ReadUInt16();
								byte red = (byte)((rgb & 0x7C00) >> 10);
								byte green = (byte)((rgb & 0x03E0) >> 5);
								byte blue = (byte)(rgb & 0x001F);

								buffer[dataIndex++] = PixelColorUtils.RGB24toY8(PixelColorUtils.Expand5(red), PixelColorUtils.Expand5(green), PixelColorUtils.Expand5(blue));
							}
						}
					}
				}
				else
				{
					if (context.IsUpsideDown)
					{
						for (int rowIndex = buffer.Length - width; rowIndex >= 0; rowIndex -= width)
						{
							int dataIndex = rowIndex;
							int dataEndIndex = dataIndex + width;
							while (dataIndex != dataEndIndex)
							{
								ushort rgb = br.ReadUInt16();
								byte red = (byte)((rgb & 0x7C00) >> 10);
								byte green = (byte)((rgb & 0x03E0) >> 5);
								byte blue = (byte)(rgb & 0x001F);

								buffer[dataIndex++] = PixelColorUtils.RGB24toY8(PixelColorUtils.Expand5(red), PixelColorUtils.Expand5(green), PixelColorUtils.Expand5(blue));
							}
							// Padding follows each row's pixels, just as in the indexed loaders.
							SkipBytes(stream, alignBytes);
						}
					}
					else
					{
						int dataIndex = 0;
						while (dataIndex < buffer.Length)
						{
							int dataEndIndex = dataIndex + width;
							while (dataIndex != dataEndIndex)
							{
								ushort rgb = br.ReadUInt16();
								byte red = (byte)((rgb & 0x7C00) >> 10);
								byte green = (byte)((rgb & 0x03E0) >> 5);
								byte blue = (byte)(rgb & 0x001F);

								buffer[dataIndex++] = PixelColorUtils.RGB24toY8(PixelColorUtils.Expand5(red), PixelColorUtils.Expand5(green), PixelColorUtils.Expand5(blue));
							}
							SkipBytes(stream, alignBytes);
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks the rows like the 5-5-5 loader, but uses all 16 bits: five bits of red at the top,
		/// six bits of green and five bits of blue.
		/// </summary>
		protected override void Load16bpp565(Matrix matrix, Stream stream, BmpFormatReaderContext context)
		{
			// Allocate buffer
			byte[] buffer = AllocateMemory(matrix, context);

			// Read buffer
			int alignBytes = context.AlignBytes;
			int width = context.Width;
			using (BinaryReader br = new BinaryReader(stream, Encoding.UTF8, true))
			{
				if (alignBytes == 0)
				{
					if (context.IsUpsideDown)
					{
						for (int rowIndex = buffer.Length - width; rowIndex >= 0; rowIndex -= width)
						{
							int dataIndex = rowIndex;
							int dataEndIndex = dataIndex + width;
							while (dataIndex != dataEndIndex)
							{
								ushort rgb = br.ReadUInt16();
								// For example, 0xFFFF gives red 31 (0xF800 >> 11), green 63
								// (0x07E0 >> 5) and blue 31.
								byte red = (byte)((rgb & 0xF800) >> 11);
								byte green = (byte)((rgb & 0x07E0) >> 5);
								byte blue = (byte)(rgb & 0x001F);

								// Green has six bits (0..63), so it goes through Expand6 instead
								// of Expand5.
								buffer[dataIndex++] = PixelColorUtils.RGB24toY8(PixelColorUtils.Expand5(red), PixelColorUtils.Expand6(green), PixelColorUtils.Expand5(blue));
							}
						}
					}
					else
					{
						int dataIndex = 0;
						while (dataIndex < buffer.Length)
						{
							int dataEndIndex = dataIndex + width;
							while (dataIndex != dataEndIndex)
							{
								ushort rgb = br.ReadUInt16();
								byte red = (byte)((rgb & 0xF800) >> 11);
								byte green = (byte)((rgb & 0x07E0) >> 5);
								byte blue = (byte)(rgb & 0x001F);

								buffer[dataIndex++] = PixelColorUtils.RGB24toY8(PixelColorUtils.Expand5(red), PixelColorUtils.Expand6(green), PixelColorUtils.Expand5(blue));
							}
						}
					}
				}
				else
				{
					if (context.IsUpsideDown)
					{
						for (int rowIndex = buffer.Length - width; rowIndex >= 0; rowIndex -= width)
						{
							int dataIndex = rowIndex;
							int dataEndIndex = dataIndex + width;
							while (dataIndex != dataEndIndex)
							{
								ushort rgb = br.ReadUInt16();
								byte red = (byte)((rgb & 0xF800) >> 11);
								byte green = (byte)((rgb & 0x07E0) >> 5);
								byte blue = (byte)(rgb & 0x001F);

								buffer[dataIndex++] = PixelColorUtils.RGB24toY8(PixelColorUtils.Expand5(red), PixelColorUtils.Expand6(green), PixelColorUtils.Expand5(blue));
							}
							SkipBytes(stream, alignBytes);
						}
					}
					else
					{
						int dataIndex = 0;
						while (dataIndex < buffer.Length)
						{
							int dataEndIndex = dataIndex + width;
							while (dataIndex != dataEndIndex)
							{
								ushort rgb = br.ReadUInt16();
								byte red = (byte)((rgb & 0xF800) >> 11);
								byte green = (byte)((rgb & 0x07E0) >> 5);
								byte blue = (byte)(rgb & 0x001F);

								buffer[dataIndex++] = PixelColorUtils.RGB24toY8(PixelColorUtils.Expand5(red), PixelColorUtils.Expand6(green), PixelColorUtils.Expand5(blue));
							}
							SkipBytes(stream, alignBytes);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads three bytes per pixel and stops at the first short read, leaving every pixel not
		/// yet written as AllocateMemory left it.
		/// </summary>
		protected override void Load24bpp(Matrix matrix, Stream stream, BmpFormatReaderContext context)
		{
			// Allocate buffer
			byte[] buffer = AllocateMemory(matrix, context);

			// Read buffer
			int alignBytes = context.AlignBytes;
			int width = context.Width;
			// A single array is reused for every pixel, so no allocation happens per read.
			byte[] blueGreenRed = new byte[3];
			if (alignBytes == 0)
			{
				if (context.IsUpsideDown)
				{
					for (int rowIndex = buffer.Length - width; rowIndex >= 0; rowIndex -= width)
					{
						int dataIndex = rowIndex;
						int dataEndIndex = dataIndex + width;
						while (dataIndex != dataEndIndex)
						{
							// Pixel component order: b-g-r
							if (stream.FillBuffer(blueGreenRed) < blueGreenRed.Length)
								return;
							// Indices 2, 1 and 0 reorder the stored b-g-r bytes into red, green,
							// blue argument order.
							buffer[dataIndex++] = PixelColorUtils.RGB24toY8(blueGreenRed[2], blueGreenRed[1], blueGreenRed[0]);
						}
					}
				}
				else
				{
					int dataIndex = 0;
					while (dataIndex < buffer.Length)
					{
						int dataEndIndex = dataIndex + width;
						while (dataIndex != dataEndIndex)
						{
							// Pixel component order: b-g-r
							if (stream.FillBuffer(blueGreenRed) < blueGreenRed.Length)
								return;
							buffer[dataIndex++] = PixelColorUtils.RGB24toY8(blueGreenRed[2], blueGreenRed[1], blueGreenRed[0]);
						}
					}
				}
			}
			else
			{
				if (context.IsUpsideDown)
				{
					for (int rowIndex = buffer.Length - width; rowIndex >= 0; rowIndex -= width)
					{
						int dataIndex = rowIndex;
						int dataEndIndex = dataIndex + width;
						while (dataIndex != dataEndIndex)
						{
							// Pixel component order: b-g-r
							if (stream.FillBuffer(blueGreenRed) < blueGreenRed.Length)
								return;
							buffer[dataIndex++] = PixelColorUtils.RGB24toY8(blueGreenRed[2], blueGreenRed[1], blueGreenRed[0]);
						}
						SkipBytes(stream, alignBytes);
					}
				}
				else
				{
					int dataIndex = 0;
					while (dataIndex < buffer.Length)
					{
						int dataEndIndex = dataIndex + width;
						while (dataIndex != dataEndIndex)
						{
							// Pixel component order: b-g-r
							if (stream.FillBuffer(blueGreenRed) < blueGreenRed.Length)
								return;
							buffer[dataIndex++] = PixelColorUtils.RGB24toY8(blueGreenRed[2], blueGreenRed[1], blueGreenRed[0]);
						}
						SkipBytes(stream, alignBytes);
					}
				}
			}
		}

		/// <summary>
		/// Reads one little-endian uint per pixel. AlignBytes is never consulted, because a 4-byte
		/// pixel makes every row a multiple of four bytes, which is the BMP row alignment.
		/// </summary>
		protected override void Load32bpp(Matrix matrix, Stream stream, BmpFormatReaderContext context)
		{
			// Allocate buffer
			byte[] buffer = AllocateMemory(matrix, context);

			// Read buffer
			int width = context.Width;
			using (BinaryReader br = new BinaryReader(stream, Encoding.UTF8, true))
			{
				if (context.IsUpsideDown)
				{
					for (int rowIndex = buffer.Length - width; rowIndex >= 0; rowIndex -= width)
					{
						int dataIndex = rowIndex;
						int dataEndIndex = dataIndex + width;
						while (dataIndex != dataEndIndex)
						{
							// Pixel component order: b-g-r-x
							uint rgb = br.ReadUInt32();
							byte blue = unchecked((byte)rgb);
							byte green = unchecked((byte)(rgb >> 8));
							// The fourth, top byte is ignored.
							byte red = unchecked((byte)(rgb >> 16));
							// Equal channels are already gray, so the shared value is stored
							// directly without calling RGB24toY8. For example, 0x00808080 stores
							// 128.
							if (blue == green && green == red)
							{
								buffer[dataIndex++] = blue;
							}
							else
							{
								buffer[dataIndex++] = PixelColorUtils.RGB24toY8(red, green, blue);
							}
						}
					}
				}
				else
				{
					int dataIndex = 0;
					while (dataIndex < buffer.Length)
					{
						int dataEndIndex = dataIndex + width;
						while (dataIndex != dataEndIndex)
						{
							// Pixel component order: b-g-r-x
							uint rgb = br.ReadUInt32();
							byte blue = unchecked((byte)rgb);
							byte green = unchecked((byte)(rgb >> 8));
							byte red = unchecked((byte)(rgb >> 16));
							if (blue == green && green == red)
							{
								buffer[dataIndex++] = blue;
							}
							else
							{
								buffer[dataIndex++] = PixelColorUtils.RGB24toY8(red, green, blue);
							}
						}
					}
				}
			}
		}
	}
}
