/*
 * Checks that a frame published on the receiver's input reaches a subscriber of the rotated stream
 * whole, even when that subscriber disposes the receiver inside its handler.
 */
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Video;
using Recar2.Core;
using Xunit;

namespace Recar2.Tests.Recar2Core
{
	// The channel's frame receiver: frames of its input, turned by the channel's transform, go out
	// on the transformed stream.
	public class VideoChannelImageReceiverTests
	{
		[Fact]
		public void ATurnedFrameStaysWholeWhileItsSubscriberDisposesTheReceiver()
		{
			using var allocator = new ImageDataAllocator();
			var input = new ImageSourceSubscriptions(allocator);
			var receiver = new VideoChannelImageReceiver(allocator);
			receiver.Parameters = new ImageTransformParameters(null,
				new IImageTransformParameters<IAffineImageTransform>[] { new RotateImageTransformParameters(true, 90) }, null, null);
			receiver.Input = input;
			ImageData seen = null;
			using var subscription = receiver.TransformedVideoStream.Subscribe((image, metadata) =>
			{
				// The receiver is disposed before image.Value is read, so seen is non-null only if
				// the frame outlives that disposal during delivery.
				receiver.Dispose();
				seen = image.Value;
			});
			using var frame = new Reference<ImageData>();
			Assert.True(allocator.TryAllocate(frame, ImageDataFormat.Y8, 40, 20));

			// The assertion follows with no wait, so the handler must have run before Publish
			// returns.
			input.Publish(frame, new MetadataContainer());

			Assert.NotNull(seen);
		}
	}
}
