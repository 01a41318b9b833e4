using System.Runtime.InteropServices;
using Dalledor.Imaging;
using Recar2.Com;
using Xunit;

namespace Recar2.Tests.Recar2Com
{
	// Behind the licence check: the source VideoCoreCom.SetVideoSource puts on a channel, fed by
	// the caller's DispatchVideoFrame with a pointer to its own frame memory.
	public class DispatchImageSourceTests
	{
		[Fact]
		public void AFrameTheCallerDispatchesIsPublishedWithItsPixels()
		{
			var source = new DispatchImageSourceFactory().Create();
			int width = 0, height = 0;
			byte first = 0, last = 0;
			var pixels = new byte[8 * 4];
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = (byte)(100 + i);

			using (source.Images.Subscribe((image, metadata) =>
			{
				var frame = new Matrix(image.Value);
				width = frame.Width;
				height = frame.Height;
				first = frame.GetPixel(0, 0);
				last = frame.GetPixel(7, 3);
			}))
			{
				var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
				try
				{
					// Format 0: one byte a pixel (Y8), stride 8.
					source.DispatchData(0, handle.AddrOfPinnedObject(), 8, 8, 4);
				}
				finally
				{
					handle.Free();
				}
			}

			Assert.Equal(8, width);
			Assert.Equal(4, height);
			Assert.Equal(100, first);
			Assert.Equal(131, last);
		}
	}
}
