using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Localization;
using Dalledor.Video;
using Dalledor.Widgets;
using Xunit;

namespace Recar2.Tests.DalledorIPL
{
	// Job: the image transform setup dialog, as a channel's SetupTransformation opens it over the
	// channel's frames: its setup views (here the rotation step) and its preview are made, and a
	// frame of the channel shows on the preview's tabs, turned by the channel's rotation.
	public class TransformSetupDialogTests
	{
		private sealed class ChannelFrames : IPreviewImageSource
		{
			public ChannelFrames(IImageSourceImages images) => Images = images;
			public IImageSourceImages Images { get; }
			public PreviewImageSourceDescription Description { get; } = new PreviewImageSourceDescription(null, new ConstantString("Video"));
		}

		private static IEnumerable<string> TabTexts(Control control)
		{
			foreach (Control child in control.Controls)
			{
				var widgets = child is WidgetHostControl host && host.Widget != null ? new[] { host.Widget } : new Widget[0];
				while (widgets.Length > 0)
				{
					foreach (var content in widgets.OfType<ImageAndDoubleTextContentWidget>())
						yield return content.TextSource2.Value;
					widgets = widgets.SelectMany(w => w.Children).ToArray();
				}
				foreach (var text in TabTexts(child))
					yield return text;
			}
		}

		[Fact]
		public void DialogShowsTheChannelFrameTurned()
		{
			using var allocator = new ImageDataAllocator();
			var frames = new ImageSourceSubscriptions(allocator);
			var context = new ImageTransformSetupContext { PreviewImageSources = new[] { new ChannelFrames(frames) } };
			var channel = new ParametersSource<ImageTransformParameters>(new ImageTransformParameters(null,
				new IImageTransformParameters<IAffineImageTransform>[] { new RotateImageTransformParameters(true, 90) }, null, null));
			using var form = new ImageTransformSetupForm(context, channel);
			form.CreateControl();
			using (var frame = new Reference<ImageData>())
			{
				Assert.True(allocator.TryAllocate(frame, ImageDataFormat.Y8, 40, 20));
				frames.Publish(frame, new MetadataContainer());
			}

			for (int i = 0; i < 100 && !TabTexts(form).Contains("20x40"); i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			// The original tab gives the frame's size, the transformed tab the turned size.
			Assert.Equal(new[] { "40x20", "20x40" }, TabTexts(form).ToArray());
		}
	}
}
