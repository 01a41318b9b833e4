using System.Threading;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Primitives;
using Xunit;

namespace Recar2.Tests.DalledorIPL
{
	// Job: setting up an image transform on a preview, as ImageTransformSetupForm joins it: the
	// setup view's edits go to a DeferredParametersSource over the channel's parameters, and the
	// preview thread of ImageTransformPreviewView transforms the source frame with them.
	public class TransformPreviewTests
	{
		[Fact]
		public void PreviewShowsTheFrameTurnedOnceARotationIsSetUp()
		{
			var none = new ImageTransformParameters(null, null, null, null);
			var channel = new ParametersSource<ImageTransformParameters>(none);
			var pending = new Dalledor.IPL.DeferredParametersSource<ImageTransformParameters>(channel);
			using var allocator = new ImageDataAllocator();
			using var preview = new AsyncImageTransformPreviewThread(allocator, pending);
			var shown = new AutoResetEvent(false);
			Size shownSize = default;
			using var subscription = preview.Images.Subscribe((image, metadata) =>
			{
				shownSize = image.Value.Size;
				shown.Set();
			});
			using var frame = new Reference<ImageData>();
			Assert.True(allocator.TryAllocate(frame, ImageDataFormat.Y8, 40, 20));

			preview.UpdateSourceImage(frame, false);
			Assert.True(shown.WaitOne(5000));
			// Nothing set up: the source is shown as it is, with the equals sign.
			Assert.Equal(ImageTransformResult.NoTransformRequired, preview.TransformResult);
			Assert.Equal(new Size(40, 20), shownSize);

			pending.Parameters = new ImageTransformParameters(null,
				new IImageTransformParameters<IAffineImageTransform>[] { new RotateImageTransformParameters(true, 90) }, null, null);
			Assert.True(shown.WaitOne(5000));
			Assert.Equal(ImageTransformResult.Success, preview.TransformResult);
			Assert.Equal(new Size(20, 40), shownSize);
			// The channel keeps its parameters until the form applies them.
			Assert.Same(none, channel.Parameters);
		}
	}
}
