using System.IO;
using Dalledor.Imaging;
using Xunit;

namespace Recar2.Tests.DalledorImagingCodecs
{
	/// <summary>
	/// The older Dalledor.Imaging API (003) that 054's CompressedMatrixHelper stores images with:
	/// JpegImage/PngImage.Write into a stream (WriteDestinations' stream destinations), the registered
	/// converters to the JPEG/PNG formats (WriteDestinations' buffer chains), and back.
	/// </summary>
	public class OlderImagingApiTests
	{
		private const int Width = 19, Height = 11;

		private static unsafe ImageData MakeBgr24()
		{
			var image = ImageData.FromArray(new byte[((Width * 3 + 31) & ~31) * Height], Width, Height, ImageDataFormat.BGR24);
			for (int y = 0; y < Height; y++)
			{
				byte* row = (byte*)image.Slice0.Pointer + y * image.Slice0.Stride;
				for (int x = 0; x < Width; x++)
				{
					row[3 * x] = (byte)(30 + 7 * x);
					row[3 * x + 1] = (byte)(60 + 9 * y);
					row[3 * x + 2] = 180;
				}
			}
			return image;
		}

		private static ImageData Decode(byte[] content, ImageDataFormat format)
		{
			var buffer = new ArrayImageDataBuffer(content);
			var size = CompressedImageServices.GetService(format).ParseHeader(content);
			var compressed = new ImageData(buffer, new ImageDataSlice(buffer.Pointer, content.Length), size.Width, size.Height, format);
			var target = ImageData.FromArray(new byte[((Width * 3 + 31) & ~31) * Height], Width, Height, ImageDataFormat.BGR24);

			ColorSpaceConverter.GetConverter(format, ImageDataFormat.BGR24).Convert(compressed, target);
			return target;
		}

		private static unsafe int MaxDifference(ImageData a, ImageData b)
		{
			int max = 0;
			for (int y = 0; y < Height; y++)
			{
				byte* ra = (byte*)a.Slice0.Pointer + y * a.Slice0.Stride;
				byte* rb = (byte*)b.Slice0.Pointer + y * b.Slice0.Stride;
				for (int i = 0; i < Width * 3; i++)
					max = System.Math.Max(max, System.Math.Abs(ra[i] - rb[i]));
			}
			return max;
		}

		[Fact]
		public void PngWrittenToAStreamDecodesBackExactly()
		{
			var frame = MakeBgr24();
			var stream = new MemoryStream();

			PngImage.Write(frame, stream);

			Assert.Equal(0, MaxDifference(frame, Decode(stream.ToArray(), PngImageFormat.PngDataFormat)));
		}

		[Fact]
		public void JpegWrittenToAStreamKeepsColoursInTheirChannels()
		{
			var frame = MakeBgr24();
			var stream = new MemoryStream();

			JpegImage.Write(frame, stream, new JpegImageWriteOptions { Quality = 95 });

			// Blue rises along x, red stays 180: a channel swap would show as a difference of ~100.
			Assert.InRange(MaxDifference(frame, Decode(stream.ToArray(), JpegImageFormat.JpegDataFormat)), 0, 12);
		}

		[Fact]
		public void ConverterToJpegCollectsTheWholeImage()
		{
			var frame = MakeBgr24();
			var compressed = ImageData.CreateEmpty(JpegImageFormat.JpegDataFormat);

			ColorSpaceConverter.GetConverter(ImageDataFormat.BGR24, JpegImageFormat.JpegDataFormat).Convert(frame, compressed);

			var bytes = new byte[compressed.Slice0.Stride];
			System.Runtime.InteropServices.Marshal.Copy(compressed.Slice0.Pointer, bytes, 0, bytes.Length);
			Assert.InRange(MaxDifference(frame, Decode(bytes, JpegImageFormat.JpegDataFormat)), 0, 16);
		}
	}
}
