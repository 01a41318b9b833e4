using System;
using Dalledor.Imaging;
using Dalledor.Imaging.Jpeg;
using Dalledor.Imaging.Png;
using Xunit;
using JpegImage = Dalledor.Imaging.Jpeg.JpegImage;
using PngImage = Dalledor.Imaging.Png.PngImage;

namespace Recar2.Tests.DalledorImagingCodecs
{
	/// <summary>
	/// A frame encoded as 004's DalledorImageDataCompressor stores plate and vehicle images
	/// (PngImage/JpegImage.EncodeToArray), and decoded back as 045's IPCameraImageSource and 054's
	/// image views do (the format's service reads the header, a registered converter decodes).
	/// </summary>
	public class PngJpegRoundTripTests
	{
		private const int Width = 21, Height = 13;

		private static unsafe ImageData MakeFrame(ImageDataFormat format, int bytesPerPixel)
		{
			var stride = (Width * bytesPerPixel + 31) & ~31;
			var image = ImageData.FromArray(new byte[stride * Height], Width, Height, format);

			for (int y = 0; y < Height; y++)
			{
				byte* row = (byte*)image.Slice0.Pointer + y * image.Slice0.Stride;
				for (int i = 0; i < Width * bytesPerPixel; i++)
					row[i] = (byte)(i * 11 + y * 17);
			}
			return image;
		}

		private static ImageData Wrap(byte[] content, ImageDataFormat format)
		{
			var buffer = new ArrayImageDataBuffer(content);
			var size = CompressedImageServices.GetService(format).ParseHeader(content);

			return new ImageData(buffer, new ImageDataSlice(buffer.Pointer, content.Length), size.Width, size.Height, format);
		}

		private static ImageData Decode(ImageData compressed, ImageDataFormat format, int bytesPerPixel)
		{
			var target = ImageData.FromArray(new byte[((Width * bytesPerPixel + 31) & ~31) * Height], Width, Height, format);

			ColorSpaceConverter.GetConverter(compressed.Format, format).Convert(compressed, target);
			return target;
		}

		private static unsafe int MaxDifference(ImageData a, ImageData b, int bytesPerPixel)
		{
			int max = 0;
			for (int y = 0; y < Height; y++)
			{
				byte* ra = (byte*)a.Slice0.Pointer + y * a.Slice0.Stride;
				byte* rb = (byte*)b.Slice0.Pointer + y * b.Slice0.Stride;
				for (int i = 0; i < Width * bytesPerPixel; i++)
					max = Math.Max(max, Math.Abs(ra[i] - rb[i]));
			}
			return max;
		}

		[Fact]
		public void FrameStoredAsPngDecodesBackExactly()
		{
			var frame = MakeFrame(ImageDataFormat.BGR24, 3);

			var png = PngImage.EncodeToArray(frame, new PngEncoderOptions(6, InterlaceType.None, CompressionType.Base, FilterType.None));
			var decoded = Decode(Wrap(png, PngImage.DataFormat), ImageDataFormat.BGR24, 3);

			Assert.Equal(0, MaxDifference(frame, decoded, 3));
		}

		[Fact]
		public void FrameStoredAsJpegDecodesBackWithinTolerance()
		{
			// A smooth frame: JPEG keeps it close at quality 95.
			var frame = ImageData.FromArray(new byte[((Width * 3 + 31) & ~31) * Height], Width, Height, ImageDataFormat.BGR24);
			unsafe
			{
				for (int y = 0; y < Height; y++)
				{
					byte* row = (byte*)frame.Slice0.Pointer + y * frame.Slice0.Stride;
					for (int x = 0; x < Width; x++)
					{
						row[3 * x] = (byte)(40 + 6 * x);
						row[3 * x + 1] = (byte)(90 + 5 * y);
						row[3 * x + 2] = 200;
					}
				}
			}

			var jpeg = JpegImage.EncodeToArray(frame, new JpegEncoderOptions { Quality = 95 });
			var compressed = Wrap(jpeg, JpegImage.DataFormat);
			var decoded = Decode(compressed, ImageDataFormat.BGR24, 3);

			Assert.Equal(new[] { (byte)0xFF, (byte)0xD8 }, new[] { jpeg[0], jpeg[1] });
			Assert.Equal(Width, compressed.Width);
			Assert.Equal(Height, compressed.Height);
			Assert.InRange(MaxDifference(frame, decoded, 3), 0, 12);
		}

		[Fact]
		public void SixteenBitGreyKeepsItsByteOrderThroughPng()
		{
			var frame = MakeFrame(ImageDataFormat.Y16, 2);

			var png = PngImage.EncodeToArray(frame);
			var decoded = Decode(Wrap(png, PngImage.DataFormat), ImageDataFormat.Y16, 2);

			Assert.Equal(0, MaxDifference(frame, decoded, 2));
		}

		[Fact]
		public void DataWithoutPngSignatureIsRefusedByThePngService()
		{
			var png = PngImage.EncodeToArray(MakeFrame(ImageDataFormat.BGR24, 3));
			png[1] = (byte)'J';

			Assert.Throws<LibPngException>(() => CompressedImageServices.GetService(PngImage.DataFormat).ParseHeader(png));
		}

		[Fact]
		public void TruncatedPngFailsWithLibPngException()
		{
			var png = PngImage.EncodeToArray(MakeFrame(ImageDataFormat.BGR24, 3));
			var truncated = new byte[png.Length - 30];
			Array.Copy(png, truncated, truncated.Length);

			Assert.Throws<LibPngException>(() => Decode(Wrap(truncated, PngImage.DataFormat), ImageDataFormat.BGR24, 3));
		}

		[Fact]
		public void DataWithoutJpegImageFailsWithJpegLibException()
		{
			var bytes = new byte[64];
			bytes[0] = 0xFF;
			bytes[1] = 0xD8;

			Assert.Throws<JpegLibException>(() => CompressedImageServices.GetService(JpegImage.DataFormat).ParseHeader(bytes));
		}

		private static unsafe void ReadUntilNoRowComes(Dalledor.Imaging.Jpeg.Native.jpeg_decompress_struct* cinfo, ImageData destination)
		{
			while (cinfo->output_scanline < cinfo->output_height)
			{
				var row = (byte*)destination.Slice0.Pointer + (long)cinfo->output_scanline * destination.Slice0.Stride;
				if (Dalledor.Imaging.Jpeg.Native.jpeglib_reading.jpeg_read_scanlines(cinfo, &row, 1) == 0)
					break;
			}
		}

		[Fact]
		public unsafe void TruncatedJpegReadFromAStreamGivesEveryRow()
		{
			var jpeg = JpegImage.EncodeToArray(MakeFrame(ImageDataFormat.BGR24, 3), new JpegEncoderOptions { Quality = 95 });
			var target = ImageData.FromArray(new byte[((Width * 3 + 31) & ~31) * Height], Width, Height, ImageDataFormat.BGR24);
			uint rows = 0;

			using (var decoder = new JpegDecoder())
			{
				decoder.SetInput(new System.IO.MemoryStream(jpeg, 0, jpeg.Length - 40));
				decoder.ReadHeader();
				decoder.Decompress(target, new DecodingOptionsInternal(Dalledor.Imaging.Jpeg.Native.J_COLOR_SPACE.JCS_EXT_BGR, (cinfo, destination) =>
				{
					ReadUntilNoRowComes(cinfo, destination);
					rows = cinfo->output_scanline;
				}));
			}

			Assert.Equal((uint)Height, rows);
		}

		private sealed class FullDiskStream : System.IO.MemoryStream
		{
			public override void Write(byte[] buffer, int offset, int count) => throw new System.IO.IOException("Disk full.");
		}

		[Fact]
		public void FailingOutputStreamSurfacesItsErrorFromThePngEncoder()
		{
			var frame = MakeFrame(ImageDataFormat.BGR24, 3);

			var error = Assert.Throws<System.IO.IOException>(() => PngImage.Encode(frame, new FullDiskStream()));
			Assert.Equal("Disk full.", error.Message);
		}
	}
}
