using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dalledor.AppServices;
using Dalledor.Imaging;
using Dalledor.Imaging.Widgets;
using Dalledor.IPL;
using Dalledor.Localization;
using Dalledor.Video;
using Dalledor.Widgets;
using Recar2.Core.UI;
using Recar2.Tests.Recar2Controls;
using Recar2.Tests.Recar2Core;
using Xunit;

namespace Recar2.Tests.DalledorIPL
{
	// Job: the image transform setup dialog, as a channel's SetupTransformation opens it over the
	// context CreateDefaultImageTransformSetupContext makes of the channel's live frames: its setup
	// views (here the rotation step) and its preview are made, a frame of the channel shows on the
	// preview's tabs, turned by the channel's rotation, and its picture shows in the preview.
	public class TransformSetupDialogTests
	{
		private static IEnumerable<string> TabTexts(Control control)
		{
			foreach (Control child in control.Controls)
			{
				var widgets = child is WidgetHostControl host && host.Widget != null ? new[] { host.Widget } : new Widget[0];
				while (widgets.Length > 0)
				{
					foreach (var content in widgets.OfType<ImageAndDoubleTextContentWidget>())
						yield return content.TextSource1.Value + " " + content.TextSource2.Value;
					widgets = widgets.SelectMany(w => w.Children).ToArray();
				}
				foreach (var text in TabTexts(child))
					yield return text;
			}
		}

		private static IEnumerable<WidgetHostControl> Hosts(Control control) =>
			control.Controls.OfType<WidgetHostControl>().Concat(control.Controls.Cast<Control>().SelectMany(Hosts));

		[Fact]
		public void DialogShowsTheChannelFrameTurned()
		{
			using var allocator = new ImageDataAllocator();
			var frames = new ImageSourceSubscriptions(allocator);
			var context = new TestVideoChannel(1) { VideoStreams = new MotionDetectionTabTests.Streams(frames) }.CreateDefaultImageTransformSetupContext();
			var channel = new ParametersSource<ImageTransformParameters>(new ImageTransformParameters(null,
				new IImageTransformParameters<IAffineImageTransform>[] { new RotateImageTransformParameters(true, 90) }, null, null));
			using var form = new ImageTransformSetupForm(context, channel);
			form.Show();
			Recar2AlgorithmsUI.MotionSetupScreenTests.PublishGrey(frames, allocator, 40, 20, 90);

			for (int i = 0; i < 100 && !TabTexts(form).Contains("Transformed 20x40"); i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			// The original tab gives its name and the frame's size, the transformed tab the turned size.
			Assert.Equal(new[] { "Original 40x20", "Transformed 20x40" }, TabTexts(form).ToArray());
			var preview = Hosts(form).Single(h => h.Widget is ImageDataDisplayWidget);
			using var bitmap = new Bitmap(preview.Width, preview.Height);
			preview.DrawToBitmap(bitmap, preview.ClientRectangle);
			Assert.Equal(Color.FromArgb(90, 90, 90).ToArgb(), bitmap.GetPixel(preview.Width / 2 + 10, preview.Height / 2 + 10).ToArgb());
		}

		[Fact]
		public void ColorOnlySetupShowsTheColorPage()
		{
			// Only a color step (linear contrast), no geometry: the color page is the one shown.
			var parameters = new ImageTransformParameters(null, null,
				new IImageTransformParameters<IColorImageTransform>[] { new LinearContrastTransformParameters(true, 0.1, 0.1, 0, 255) }, null);
			using var form = new Form();
			var view = new ImageTransformSetupView(new ImageTransformSetupContext(), new ParametersSource<ImageTransformParameters>(parameters)) { Parent = form, Dock = DockStyle.Fill };
			form.Show();

			Assert.True(view.Controls.Find("_pnlColor", true).Single().Visible);
			Assert.False(view.Controls.Find("_pnlGeometry", true).Single().Visible);
		}
	}
}
