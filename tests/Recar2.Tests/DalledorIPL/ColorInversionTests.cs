/*
 * Tests ColorInverter.Invert8bpp on pinned byte arrays wrapped as ImageDataSlice, with a width
 * that isn't a multiple of eight and rows padded past it. One case writes to a separate
 * destination filled with 0x5A first, to show the padding bytes are left untouched. The other
 * inverts in place, with the same slice as source and destination.
 */
using System;
using Dalledor.Imaging;
using Dalledor.IPL;
using Xunit;

namespace Recar2.Tests.DalledorIPL
{
	public class ColorInversionTests
	{
		// 13 pixels a row (one 8-byte block and 5 single bytes), rows padded to a stride of 16.
		private const int Width = 13, Height = 2, Stride = 16;

		private static byte[] MakeImage()
		{
			var image = new byte[Stride * Height];
			for (int i = 0; i < image.Length; i++)
			{
				// The byte cast wraps i * 17 modulo 256, giving varied values; for example i = 16
				// gives 272, stored as 16.
				image[i] = (byte)(i * 17);
			}
			return image;
		}

		[Fact]
		public unsafe void InvertsEveryPixelAndLeavesRowPaddingAlone()
		{
			byte[] src = MakeImage();
			var dst = new byte[src.Length];
			for (int i = 0; i < dst.Length; i++)
			{
				dst[i] = 0x5A;
			}

			fixed (byte* s = src)
			fixed (byte* d = dst)
			{
				ColorInverter.Invert8bpp(
					new ImageDataSlice((IntPtr)s, Stride), new ImageDataSlice((IntPtr)d, Stride), Width, Height);
			}

			for (int y = 0; y < Height; y++)
			{
				for (int x = 0; x < Stride; x++)
				{
					int i = y * Stride + x;
					Assert.Equal(x < Width ? (byte)(255 - src[i]) : (byte)0x5A, dst[i]);
				}
			}
		}

		[Fact]
		public unsafe void InvertsInPlace()
		{
			byte[] image = MakeImage();
			byte[] original = MakeImage();

			fixed (byte* p = image)
			{
				var slice = new ImageDataSlice((IntPtr)p, Stride);
				ColorInverter.Invert8bpp(slice, slice, Width, Height);
			}

			for (int i = 0; i < image.Length; i++)
			{
				// For a byte, ~b and 255 - b are the same value, so both tests check the same
				// inversion.
				Assert.Equal(i % Stride < Width ? (byte)~original[i] : original[i], image[i]);
			}
		}
	}
}
