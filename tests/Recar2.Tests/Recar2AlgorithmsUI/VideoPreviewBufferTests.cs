using System.Runtime.InteropServices;
using Dalledor.Imaging;
using Dalledor.Video;
using Recar2.Algorithms.UI;
using Xunit;

namespace Recar2.Tests.Recar2AlgorithmsUI
{
	// Job: the setup screens' video preview (051's ImageStreamAsPreviewImageSource over a channel's
	// frames): live frames are kept in a buffer of the configured size, and the buffer mode shows them
	// from the oldest kept one to the newest.
	public class VideoPreviewBufferTests
	{
		[Fact]
		public void BufferModeShowsTheKeptFramesOldestFirst()
		{
			var context = new ConvenientAlgorithmSetupContext("@Test") { UIConfiguration = new ConvenientSetupUIConfiguration() };
			context.UIConfiguration.Parameters = new ConvenientSetupUIParameters(true, 3, 1, true, false, false);
			using var allocator = new ImageDataAllocator();
			var frames = new ImageSourceSubscriptions(allocator);
			var source = new ImageStreamAsPreviewImageSource(frames, context);
			try
			{
				source.IsActive = true;
				// Four frames of grey 10, 20, 30, 40: the buffer of three keeps 20, 30, 40.
				foreach (byte grey in new byte[] { 10, 20, 30, 40 })
					MotionSetupScreenTests.PublishGrey(frames, allocator, 4, 4, grey);

				source.Mode = ImageProviderMode.Buffer;
				Assert.Equal(3, source.BufferedFramesCount);
				Assert.Equal(2, source.BufferPosition);
				Assert.Equal(40, Marshal.ReadByte(source.CurrentImage.Value.Scan0));
				source.BufferPosition = 0;
				Assert.Equal(20, Marshal.ReadByte(source.CurrentImage.Value.Scan0));
				source.BufferPosition = 1;
				Assert.Equal(30, Marshal.ReadByte(source.CurrentImage.Value.Scan0));
			}
			finally
			{
				source.Dispose();
			}
		}
	}
}
